/*
 * Makes the Light on this GameObject follow a character's voice-over. Start remembers the light's
 * initial intensity and turns the light off. While a matching voice-over source is tracked, Update
 * switches the intensity between that value and zero, depending on whether the clip volume reaches
 * the threshold. Start and stop events from the shared static VoiceOverSystem set and clear the
 * tracked source.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class VoiceOverLightAnimationController : MonoBehaviour, CBComponent<VoiceOverSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        private CBDatabaseRef controlledCharacterRef;

        /// <summary>
        /// Static and shared by all instances; filled by RegisterSystem or fetched from
        /// SystemManager in Start.
        /// </summary>
        private static VoiceOverSystem voiceOverSystem;

        private Light characterLight;
        private AudioSource targetAudioSource;
        private float targetIntensity;
        private float volumeThreshhold = 0.005f;

        public void RegisterSystem(VoiceOverSystem voiceoverSystem)
        {
            VoiceOverLightAnimationController.voiceOverSystem = voiceoverSystem;
        }

        private void Start()
        {
            if (voiceOverSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
            }

            voiceOverSystem.CharacterVoiceOverStartedEvent += onCharacterVoiceOverStarted;
            voiceOverSystem.CharacterVoiceOverStoppedEvent += onCharacterVoiceOverStopped;
            // Needs a Light component on the same GameObject; its inspector intensity becomes the
            // on-value.
            characterLight = gameObject.GetComponent<Light>();
            targetIntensity = characterLight.intensity;
            // The light stays off until speech is loud enough.
            characterLight.intensity = 0f;
            targetAudioSource = null;
        }

        private void OnDestroy()
        {
            voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStarted;
            voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStopped;
        }

        private void OnEnable()
        {
            // Start performs the first subscription; this restores it after a disable.
            if (characterLight == null)
            {
                // characterLight is assigned only in Start, so a null value means this is the
                // first OnEnable, which Unity runs before Start.
                return;
            }

            voiceOverSystem.CharacterVoiceOverStartedEvent += onCharacterVoiceOverStarted;
            voiceOverSystem.CharacterVoiceOverStoppedEvent += onCharacterVoiceOverStopped;
        }

        private void OnDisable()
        {
            voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStarted;
            voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStopped;
        }

        private void Update()
        {
            if(targetAudioSource != null)
            {
                float curClipVolume = targetAudioSource.GetClipVolume();
                Debug.Log(curClipVolume);
                // For example, a clip volume of 0.004 sets intensity to 0, while 0.005 or more
                // restores the saved intensity.
                if (curClipVolume >= volumeThreshhold)
                {
                    characterLight.intensity = targetIntensity;
                }
                else
                {
                    characterLight.intensity = 0f;
                }
            }
        }

        private void onCharacterVoiceOverStarted(CBDatabaseRef characterRef, VoiceOverData data)
        {
            if (characterRef.KeyId.Equals(controlledCharacterRef.KeyId))
            {
                targetAudioSource = data.audioSource;
            }
        }

        private void onCharacterVoiceOverStopped(CBDatabaseRef characterRef, VoiceOverData data)
        {
            if (characterRef.KeyId.Equals(controlledCharacterRef.KeyId))
            {
                // Forced off here because, once the source is cleared, Update no longer changes
                // the light.
                characterLight.intensity = 0f;
                targetAudioSource = null;
            }
        }
    }
}
