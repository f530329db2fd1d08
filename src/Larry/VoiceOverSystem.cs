/*
 * Plays voice-over clips on pooled audio sources, tracking at most one running line per character
 * and one for Pi. Starting fetches the localised clip, or a fallback empty clip, plays it on a
 * pooled source and records it in the foreground or background list. Stopping fades the volume out
 * in a coroutine, then stops and deactivates the source and removes it from both lists. Start and
 * stop events let controllers and script commands react. The skip-text input stops every character
 * line and the Pi line.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using ZalveTec.Localisation;
using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Pairs a voice-over reference with the pooled source playing it; listeners read audioSource
    /// to follow playback.
    /// </summary>
    public class VoiceOverData
    {
        public readonly CBDatabaseRef voReference;

        public readonly AudioSource audioSource;

        public VoiceOverData(CBDatabaseRef voReference, AudioSource source)
        {
            this.voReference = voReference;
            this.audioSource = source;
        }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class VoiceOverSystem : CBSystem
    {
        [Header("System dependencies")]
        [SerializeField]
        private LocalisationSystem localisationSystem;
        [SerializeField]
        private InputSystem inputSystem;

        [Header("References")]
        [SerializeField]
        private AudioSource voSourceTemplate;
        [SerializeField]
        private AudioClip voEmptyAudio;

        /// <summary>
        /// Filled from voSourceTemplate, under a "VO Sources" child object created in Awake.
        /// </summary>
        private ObjectPool<AudioSource> voSources;


        [Header("RunTime Data")]
        [SerializeField]
        private List<VoiceOverData> activeData;

        [SerializeField]
        private List<VoiceOverData> activeBackgroundData;

        /// <summary>
        /// Keyed by character KeyId. An entry lasts from start until StopCharacterVoiceOver, even
        /// after its clip has finished.
        /// </summary>
        private Dictionary<string, VoiceOverData> characterData;

        /// <summary>
        /// Non-null while a Pi line is tracked; StartPiVoiceOver ignores new lines until
        /// StopPiVoiceOver clears it.
        /// </summary>
        private VoiceOverData piData;

        #region character voiceover
        public delegate void CharacterVoiceOverDelegate(CBDatabaseRef characterRef, VoiceOverData data);
        public event CharacterVoiceOverDelegate CharacterVoiceOverStartedEvent;
        public event CharacterVoiceOverDelegate CharacterVoiceOverStoppedEvent;

        private void throwCharacterVoiceOverStartedEvent(CBDatabaseRef characterRef, VoiceOverData data)
        {
            if (CharacterVoiceOverStartedEvent != null)
            {
                CharacterVoiceOverStartedEvent(characterRef, data);
            }
        }

        private void throwCharacterVoiceOverStoppedEvent(CBDatabaseRef characterRef, VoiceOverData data)
        {
            if (CharacterVoiceOverStoppedEvent != null)
            {
                CharacterVoiceOverStoppedEvent(characterRef, data);
            }
        }
        #endregion

        #region system voiceover
        public delegate void PiVoiceOverStartedDelegate(VoiceOverData data);
        public event PiVoiceOverStartedDelegate PiVoiceOverStartedEvent;

        private void throwPiVoiceOverStartedEvent(VoiceOverData data)
        {
            if(PiVoiceOverStartedEvent != null)
            {
                PiVoiceOverStartedEvent(data);
            }
        }

        public delegate void PiVoiceOverStoppedDelegate();
        public event PiVoiceOverStoppedDelegate PiVoiceOverStoppedEvent;

        private void throwPiVoiceOverStoppedEvent()
        {
            if (PiVoiceOverStoppedEvent != null)
            {
                PiVoiceOverStoppedEvent();
            }
        }
        #endregion

        #region Unity API
        private void Awake()
        {
            activeData = new List<VoiceOverData>();
            activeBackgroundData = new List<VoiceOverData>();
            characterData = new Dictionary<string, VoiceOverData>();

            GameObject sourcesObject = new GameObject("VO Sources");
            sourcesObject.transform.SetParent(transform);
            voSources = new ObjectPool<AudioSource>(voSourceTemplate, sourcesObject.transform, 5);
        }

        private void OnEnable()
        {
            inputSystem.SkipTextInputEvent += onSkipTextInputEvent;
        }

        private void OnDisable()
        {
            inputSystem.SkipTextInputEvent -= onSkipTextInputEvent;
        }

        private void OnDestroy()
        {
            inputSystem.SkipTextInputEvent -= onSkipTextInputEvent;
        }
        #endregion

        #region public API

        public void StartCharacterVoiceOver(CBDatabaseRef characterRef, CBDatabaseRef voiceOverRef, bool background)
        {
            VoiceOverData voiceOverData;
            // If the character already has a line, the new one is ignored rather than replacing
            // it, and no event fires.
            if(!characterData.TryGetValue(characterRef.KeyId, out voiceOverData))
            {
                voiceOverData = startVoiceOver(voiceOverRef, background);
                characterData.Add(characterRef.KeyId, voiceOverData);
                throwCharacterVoiceOverStartedEvent(characterRef, voiceOverData);
            }
        }

        public void StopCharacterVoiceOver(CBDatabaseRef characterRef)
        {
            VoiceOverData voiceOverData;
            if (characterData.TryGetValue(characterRef.KeyId, out voiceOverData))
            {
                // The entry is removed at once, so IsCharacterVoiceOverActive reports false and a
                // new line can start while the old source is still fading.
                characterData.Remove(characterRef.KeyId);
                StartCoroutine(stopVoiceOver(voiceOverData));
                // The stopped event fires immediately, before the fade coroutine has finished.
                throwCharacterVoiceOverStoppedEvent(characterRef, voiceOverData);
            }
        }

        public void StartPiVoiceOver(CBDatabaseRef voiceOverRef, bool background)
        {
            if(piData == null)
            {
                piData = startVoiceOver(voiceOverRef, background);
                throwPiVoiceOverStartedEvent(piData);
            }
        }

        public void StopPiVoiceOver()
        {
            if (piData != null)
            {
                // piData is cleared before the fade ends, so a new Pi line can start on another
                // pooled source in the meantime.
                StartCoroutine(stopVoiceOver(piData));
                piData = null;
                throwPiVoiceOverStoppedEvent();
            }
        }

        public bool IsCharacterVoiceOverActive(CBDatabaseRef characterRef)
        {
            VoiceOverData curVoiceOverData;
            // A finished clip counts as inactive even though its entry remains until it is
            // stopped.
            return characterData.TryGetValue(characterRef.KeyId, out curVoiceOverData) && curVoiceOverData.audioSource.isPlaying == true;
        }

        public bool IsPiVoiceOverActive()
        {
            return piData != null && piData.audioSource.isPlaying;
        }

        #endregion

        #region private API

        private VoiceOverData startVoiceOver(CBDatabaseRef voRef, bool background)
        {
            AudioClip clip = localisationSystem.GetVoice(voRef);
            AudioSource source = voSources.GetPooledObject();
            source.gameObject.SetActive(true);
            // When no localised clip is found, voEmptyAudio plays instead so the source still has
            // a clip.
            source.clip = clip == null ? voEmptyAudio : clip;
            // Reset because stopVoiceOver leaves a source at volume 0 when it deactivates it.
            source.volume = 1.0f;
            source.Play();

            VoiceOverData data = new VoiceOverData(voRef, source);

            if (background)
            {
                activeBackgroundData.Add(data);
            }
            else
            {
                activeData.Add(data);
            }

            return data;
        }

        private IEnumerator stopVoiceOver(VoiceOverData data)
        {
            // Waits for the fade from 1 to 0 to finish before the source is stopped and cleared.
            yield return AudioSourceOperations.FadeVolume(data.audioSource, 1.0f, 0.0f, 0.05f);
            data.audioSource.Stop();
            data.audioSource.clip = null;
            data.audioSource.gameObject.SetActive(false);

            // Each data object sits in only one of the lists; removing from both avoids tracking
            // which one.
            activeData.Remove(data);
            activeBackgroundData.Remove(data);
        }

        private void onSkipTextInputEvent()
        {
            // Keys are copied first because StopCharacterVoiceOver removes entries from
            // characterData during the loop.
            List<string> allKeys = new List<string>(characterData.Keys);
            // The references are rebuilt from key strings; StopCharacterVoiceOver looks entries up
            // only by KeyId.
            List<CBDatabaseRef> convertedKeys = allKeys.ConvertAll(t => new CBDatabaseRef(t));
            foreach(CBDatabaseRef characterRef in convertedKeys)
            {
                StopCharacterVoiceOver(characterRef);
            }

            StopPiVoiceOver();
        }
        #endregion
    }
}
