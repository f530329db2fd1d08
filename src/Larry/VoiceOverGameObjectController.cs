/*
 * Shows a GameObject only while a chosen character's voice-over is audible. It subscribes to the
 * VoiceOverSystem start and stop events and keeps the audio source of a matching start. Update
 * then switches the target on when the clip volume reaches the threshold and off below it, and a
 * matching stop hides the target and drops the source.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class VoiceOverGameObjectController : MonoBehaviour, CBComponent<VoiceOverSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        private CBDatabaseRef controlledCharacterRef;

        [SerializeField]
        private GameObject targetGameObject;

        /// <summary>
        /// Static, so every controller shares one system reference, filled by RegisterSystem or
        /// from SystemManager in Start.
        /// </summary>
        private static VoiceOverSystem voiceOverSystem;
        private AudioSource targetAudioSource;
        /// <summary>
        /// A clip volume of 0.005 or more shows the target; for example, 0.004 hides it.
        /// </summary>
        private float volumeThreshhold = 0.005f;
        /// <summary>
        /// Set in Start, because the first OnEnable runs before Start and must not subscribe a
        /// second time.
        /// </summary>
        private bool started;

        public void RegisterSystem(VoiceOverSystem voiceoverSystem)
        {
            VoiceOverGameObjectController.voiceOverSystem = voiceoverSystem;
        }

        private void Start()
        {
            if (voiceOverSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
            }
            voiceOverSystem.CharacterVoiceOverStartedEvent += onCharacterVoiceOverStarted;
            voiceOverSystem.CharacterVoiceOverStoppedEvent += onCharacterVoiceOverStopped;
            started = true;
            targetAudioSource = null;
            // Hidden until a matching voice-over reaches the volume threshold.
            targetGameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStarted;
            voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStopped;
        }

        private void OnEnable()
        {
            if (started)
            {
                voiceOverSystem.CharacterVoiceOverStartedEvent += onCharacterVoiceOverStarted;
                voiceOverSystem.CharacterVoiceOverStoppedEvent += onCharacterVoiceOverStopped;
            }
        }

        private void OnDisable()
        {
            voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStarted;
            voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStopped;
        }

        private void Update()
        {
            // With no tracked source the target keeps its last state, which the stop handler has
            // already set to hidden.
            if (targetAudioSource != null)
            {
                float curClipVolume = targetAudioSource.GetClipVolume();
                Debug.Log(curClipVolume);
                if (curClipVolume >= volumeThreshhold)
                {
                    targetGameObject.SetActive(true);
                }
                else
                {
                    targetGameObject.SetActive(false);
                }
            }
        }

        private void onCharacterVoiceOverStarted(CBDatabaseRef characterRef, VoiceOverData data)
        {
            // Characters are matched by their KeyId strings, so another character's voice-over is
            // ignored.
            if (characterRef.KeyId.Equals(controlledCharacterRef.KeyId))
            {
                targetAudioSource = data.audioSource;
            }
        }

        private void onCharacterVoiceOverStopped(CBDatabaseRef characterRef, VoiceOverData data)
        {
            if (characterRef.KeyId.Equals(controlledCharacterRef.KeyId))
            {
                targetGameObject.SetActive(false);
                targetAudioSource = null;
            }
        }
    }
}
