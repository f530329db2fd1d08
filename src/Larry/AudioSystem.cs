/*
 * Plays game audio through four pools of AudioSource objects (music, looping ambient, randomly
 * triggered ambient and one-shot effects), all cloned from inspector templates under one child
 * "Audio Sources" object. Background music follows the screen system: when a screen change
 * finishes, the track assigned to that screen fades in after the current one fades out, and a
 * finished scene change or a menu toggle fades music out and forgets the active track. Ambient and
 * effect playback is tracked in two dictionaries and a list, and the coroutines that play them
 * keep going only while their entry is still there, so the Stop methods end them by removing that
 * entry. Mute and volume preferences are read from the player prefs system once at Start and again
 * whenever a matching preference changes, and are written in decibels to exposed audio mixer
 * parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalveTec.Databases;
using ZalveTec.References;
using ZalveTec.Settings;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
    [CBScriptOrder(-90)]
    [RequireComponent(typeof(SystemManager))]
    public class AudioSystem : CBSystem
    {
        /// <summary>
        /// Parameterless callback type for the settingsDict handlers, each of which re-reads one
        /// preference and pushes it to the mixer.
        /// </summary>
        public delegate void EmptyDelegate();
        
        /// <summary>
        /// Linear gain bounds used by getVolume as Lerp end points, so a slider value of 0 lands at
        /// the 0.01 floor and 1 lands at full gain.
        /// </summary>
        private const float MIN_VOLUME_DB = 0.01f;
        private const float MAX_VOLUME_DB = 1f;

        [Header("References")]
        [SerializeField] private AudioSource musicSourceTemplate;
        [SerializeField] private AudioSource ambientSourceTemplate;
        [SerializeField] private AudioSource ambientRandomSourceTemplate;
        [SerializeField] private AudioSource sfxSourceTemplate;

        [Header("Config")]
        [SerializeField] private AudioFadeConfig defaultMusicFadeInConfig;
        [SerializeField] private AudioFadeConfig defaultMusicFadeOutConfig;
        
        [Header("Music")]
        [SerializeField] private CBDatabaseRef emptyReference = new CBDatabaseRef(string.Empty);

        /// <summary>
        /// Each preference key below becomes a key in settingsDict, so a change to that preference
        /// runs the matching handler that updates the mixer property set next to it.
        /// </summary>
        [Header("Settings Configs")] 
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef muteSettingsRef;

        /// <summary>
        /// Written by SetMasterVolume; a value set that way stays until the mute preference changes
        /// or ClearMasterVolume reapplies the preference.
        /// </summary>
        [SerializeField] private AudioMixerExposedPropertyRef muteMixerProperty;
        
        [Space]
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef sfxVolumeSettingRef;
        
        [SerializeField] private AudioMixerExposedPropertyRef sfxVolumeProperty;
        
        [Space]
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef backgroundVolumeSettingRef;
        
        [SerializeField] private AudioMixerExposedPropertyRef backgroundVolumeProperty;
        
        [Space]
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef ambientVolumeSettingRef;
        
        [SerializeField] private AudioMixerExposedPropertyRef ambientVolumeProperty;
        
        [Space]
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef voVolumeSettingRef;
        
        [SerializeField] private AudioMixerExposedPropertyRef voVolumeProperty;
        
        [Header("System dependencies")]
        [SerializeField] private PlayerPrefsSystem playerPrefsSystem;
        [SerializeField] private ScreenSystem screenSystem;
        [SerializeField] private InputSystem inputSystem;

        [Header("RunTime Data")]
        [SerializeField, ReadOnly] private AudioFadeConfig activeMusicFadeInConfig;
        [SerializeField, ReadOnly] private AudioFadeConfig activeMusicFadeOutConfig;
        /// <summary>
        /// Key of the track currently playing or being switched to; screen changes compare against
        /// it to decide whether a new track is needed, and only its KeyId is rewritten.
        /// </summary>
        [SerializeField, ReadOnly] private CBDatabaseRef activeBackgroundMusicRef;
        
        /// <summary>
        /// Each pool hands out sources that the coroutines below activate while playing and
        /// deactivate when done.
        /// </summary>
        private ObjectPool<AudioSource> musicSources;
        private ObjectPool<AudioSource> ambientSources;
        private ObjectPool<AudioSource> ambientRandomSources;
        private ObjectPool<AudioSource> sfxSources;

        /// <summary>
        /// Maps a preference key to its handler; built in Awake, run once per entry in Start, then
        /// run by onPlayerPrefsChangedEvent. Two settings refs with the same KeyId would make the
        /// initializer's Add throw.
        /// </summary>
        private Dictionary<string, EmptyDelegate> settingsDict;
        
        /// <summary>
        /// Source playing the current track; null after a scene change or menu toggle until the
        /// next changeMusic takes a new one from the pool.
        /// </summary>
        private AudioSource activeMusicSource;
        /// <summary>
        /// Being in this list is what keeps handleSFX waiting; StopSFX removes a source to cut its
        /// sound short.
        /// </summary>
        private List<AudioSource> activeSFXSources;
        /// <summary>
        /// Keyed by component ID; an ID is present from StartAmbient until StopAmbient, which stops
        /// the same component from being started twice at once.
        /// </summary>
        private Dictionary<string, AudioSource> activeAmbientSources;
        private Dictionary<string, AudioSource> activeRandomAmbientSources;

        /// <summary>
        /// Static, so they are shared by every instance; Awake fetches each only while it is still
        /// null, and the static helpers below read backgroundMusicDB.
        /// </summary>
        private static BackgroundMusicDatabase backgroundMusicDB;
        private static GroundTypesDatabase groundTypeDB;
        
        /// <summary>
        /// Handle of the running changeMusic; each caller stops it before starting another, so only
        /// one transition drives activeMusicSource at a time. Fade-outs started by scene changes
        /// and menu toggles are not stored here.
        /// </summary>
        private Coroutine currentMusicCoroutine;
        
        
        /// <summary>
        /// Maps a 0..1 slider value to mixer decibels. Lerp keeps the log argument in 0.01..1, so 0
        /// gives log10(0.01)*20 = -40 dB, 0.5 gives about -6 dB and 1 gives 0 dB; the floor stops
        /// Log(0) from returning negative infinity.
        /// </summary>
        private static float getVolume(float volume)
        {
            return Mathf.Log10(Mathf.Lerp(MIN_VOLUME_DB, MAX_VOLUME_DB, volume)) * 20f;
        }

        /// <summary>
        /// Returns 0 when the ref has no entry, so startMusic then fades up to silence.
        /// </summary>
        private static float getBackroundMusicVolume(CBDatabaseRef backgroundMusicRef)
        {
            BackgroundMusicDatabaseEntry backgroundMusic = backgroundMusicDB.GetEntry(backgroundMusicRef);
            if (backgroundMusic != null)
            {
                return backgroundMusic.GetVolume();
            }

            return 0f;
        }

        /// <summary>
        /// Returns null when the ref has no entry, in which case startMusic plays a source with no
        /// clip.
        /// </summary>
        private static AudioClip getBackgroundMusic(CBDatabaseRef backgroundMusicRef)
        {
            BackgroundMusicDatabaseEntry backgroundMusic = backgroundMusicDB.GetEntry(backgroundMusicRef);
            if (backgroundMusic != null)
            {
                return backgroundMusic.GetMusicClip();
            }

            return null;
        }

        private void Awake()
        {
            if (backgroundMusicDB == null)
            {
                backgroundMusicDB = CBDatabaseManager.GetDatabase<BackgroundMusicDatabase>();
            }

            if (groundTypeDB == null)
            {
                groundTypeDB = CBDatabaseManager.GetDatabase<GroundTypesDatabase>();
            }
            
            // Parent for every pooled source, keeping the clones under this system's object.
            Transform anchor = new GameObject("Audio Sources").transform;
            anchor.SetParent(transform);
            
            // The last argument is passed through to ObjectPool for each category, 2 for music and
            // 10 for the others.
            musicSources = new ObjectPool<AudioSource>(musicSourceTemplate, anchor, 2);
            ambientSources = new ObjectPool<AudioSource>(ambientSourceTemplate, anchor, 10);
            ambientRandomSources = new ObjectPool<AudioSource>(ambientRandomSourceTemplate, anchor, 10);
            sfxSources = new ObjectPool<AudioSource>(sfxSourceTemplate, anchor, 10);

            activeAmbientSources = new Dictionary<string, AudioSource>();
            activeRandomAmbientSources = new Dictionary<string, AudioSource>();
            activeSFXSources = new List<AudioSource>();

            // Runtime fade configs start from the inspector defaults.
            activeMusicFadeInConfig = defaultMusicFadeInConfig;
            activeMusicFadeOutConfig = defaultMusicFadeOutConfig;
            
            // Each preference key is tied to the handler that turns that preference into a mixer
            // value.
            settingsDict = new Dictionary<string, EmptyDelegate>
            {
                { muteSettingsRef.KeyId, onMuteSettingChanged },
                { sfxVolumeSettingRef.KeyId, onSFXVolumeSettingChanged },
                { backgroundVolumeSettingRef.KeyId, onBackgroundVolumeSettingChanged },
                { ambientVolumeSettingRef.KeyId, onAmbientVolumeSettingChanged },
                { voVolumeSettingRef.KeyId,  onVOVolumeSettingChanged},
            };
        }

        /// <summary>
        /// Runs every handler once so the mixer matches the stored preferences before any change
        /// event arrives.
        /// </summary>
        private void Start()
        {
            //add all persistent data once
            foreach (EmptyDelegate settingDel in settingsDict.Values)
            {
                settingDel.Invoke();
            }
        }

        private void OnEnable()
        {
            playerPrefsSystem.PlayerPrefsChangedEvent += onPlayerPrefsChangedEvent;
            screenSystem.ScreenChangeFinishedEvent += onScreenChangeFinishedEvent;
            screenSystem.SceneChangeFinishedEvent += onSceneChangeFinishedEvent;
            inputSystem.ToggleMenuEvent += onShowMenuEvent;
        }

        private void OnDisable()
        {
            playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChangedEvent;
            screenSystem.ScreenChangeFinishedEvent -= onScreenChangeFinishedEvent;
            screenSystem.SceneChangeFinishedEvent -= onSceneChangeFinishedEvent;
            inputSystem.ToggleMenuEvent -= onShowMenuEvent;
        }

        /// <summary>
        /// Unsubscribes again in case OnDisable did not run; removing a handler that is no longer
        /// subscribed does nothing.
        /// </summary>
        private void OnDestroy()
        {
            playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChangedEvent;
            screenSystem.ScreenChangeFinishedEvent -= onScreenChangeFinishedEvent;
            screenSystem.SceneChangeFinishedEvent -= onSceneChangeFinishedEvent;
            inputSystem.ToggleMenuEvent -= onShowMenuEvent;
        
            // Clearing the tracking collections also makes the wait loops of any still-running
            // play coroutines fail their membership check.
            activeAmbientSources.Clear();
            activeRandomAmbientSources.Clear();
            activeSFXSources.Clear();
        }

        /// <summary>
        /// Records the track for the screen first, so that screen uses it on later visits; it only
        /// switches now when that screen is current and the key differs. The new track starts with
        /// AudioFadeConfig.Instant, and the old one fades out with the given config or, when null
        /// is passed, the active fade-out config.
        /// </summary>
        public void SetBackgroundMusic(CBDatabaseRef screenRef, CBDatabaseRef backgroundMusicRef, AudioFadeConfig fadeConfig)
        {
            screenSystem.SetBackgroundMusic(screenRef, backgroundMusicRef);
            
            if (this.screenSystem.IsCurrentScreen(screenRef) && this.activeBackgroundMusicRef.KeyId != backgroundMusicRef.KeyId)
            {
                if (currentMusicCoroutine != null)
                {
                    this.StopCoroutine(currentMusicCoroutine);
                    currentMusicCoroutine = null;
                }

                currentMusicCoroutine =  this.StartCoroutine(changeMusic(backgroundMusicRef, fadeConfig != null ? fadeConfig : activeMusicFadeOutConfig, AudioFadeConfig.Instant));
            }
        }

        public void SetBackgroundMusicFadeConfig(AudioFadeConfig fadeConfig)
        {
            activeMusicFadeOutConfig = fadeConfig;
        }
        
        public void ClearBackgroundMusicFadeConfig()
        {
            activeMusicFadeOutConfig = defaultMusicFadeOutConfig;
        }

        /// <summary>
        /// Fades the old source out, takes a new one from the pool, records the key and fades the
        /// new one in. The key is written only after the fade-out finishes, so while it runs,
        /// activeBackgroundMusicRef still holds the old key.
        /// </summary>
        private IEnumerator changeMusic(CBDatabaseRef backgroundMusicRef, AudioFadeConfig fadeOutConfig, AudioFadeConfig fadeInConfig)
        {
            yield return stopMusic(activeMusicSource, fadeOutConfig);

            activeMusicSource = musicSources.GetPooledObject();
            activeBackgroundMusicRef.KeyId = backgroundMusicRef.KeyId;

            yield return startMusic(activeMusicSource, fadeInConfig);
        }

        /// <summary>
        /// Does nothing for a null source or one already playing. Starts at volume 0 and fades up
        /// to the entry's volume; the clip and volume are read from activeBackgroundMusicRef, so
        /// changeMusic must set that key first.
        /// </summary>
        private IEnumerator startMusic(AudioSource audioSource, AudioFadeConfig fadeConfig)
        {
            if (audioSource != null && !audioSource.isPlaying)
            {
                AudioClip music = getBackgroundMusic(this.activeBackgroundMusicRef);
                float volume = getBackroundMusicVolume(this.activeBackgroundMusicRef);

                audioSource.gameObject.SetActive(true);

                audioSource.volume = 0f;
                audioSource.clip = music;
                audioSource.Play();
                yield return AudioSourceOperations.FadeVolume(audioSource, 0f, volume, fadeConfig.Duration, fadeConfig.Easing);
            }
        }

        /// <summary>
        /// Does nothing for a null or silent source. Fades from the current volume to 0, then
        /// clears the clip, resets the volume to 1 and deactivates the source so the pool can hand
        /// it out again.
        /// </summary>
        private IEnumerator stopMusic(AudioSource audioSource, AudioFadeConfig fadeConfig)
        {
            if (audioSource != null && audioSource.isPlaying)
            {
                yield return AudioSourceOperations.FadeVolume(audioSource, audioSource.volume, 0f, fadeConfig.Duration, fadeConfig.Easing);

                audioSource.Stop();
                audioSource.clip = null;
                audioSource.volume = 1f;
                audioSource.gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// The entry is added before the coroutine starts because StartCoroutine runs startAmbient
        /// up to its first yield straight away, and its loop checks that entry.
        /// </summary>
        public void StartAmbient(AmbientAudioComponent ambientComponent)
        {
            if (activeAmbientSources.ContainsKey(ambientComponent.ID) == false)
            {
                AudioSource audioSource = ambientSources.GetPooledObject();
                audioSource.transform.SetPositionAndRotation(ambientComponent.Position, ambientComponent.Rotation);
                activeAmbientSources.Add(ambientComponent.ID, audioSource);
                this.StartCoroutine(startAmbient(ambientComponent, audioSource));
            }
        }
        
        /// <summary>
        /// Removing the entry first ends startAmbient's fade loop on its next step, then
        /// stopAmbient fades the same source out.
        /// </summary>
        public void StopAmbient(AmbientAudioComponent ambientComponent)
        {
            if (activeAmbientSources.TryGetValue(ambientComponent.ID, out AudioSource audioSource))
            {
                activeAmbientSources.Remove(ambientComponent.ID);
                this.StartCoroutine(stopAmbient(ambientComponent, audioSource));
            }
        }
        
        /// <summary>
        /// Steps the fade by hand, one MoveNext per frame, instead of yielding it, so the fade-in
        /// can be abandoned as soon as the ID leaves activeAmbientSources. The looping clip keeps
        /// playing after the fade ends.
        /// </summary>
        private IEnumerator startAmbient(AmbientAudioComponent ambient, AudioSource audioSource)
        {
            audioSource.gameObject.SetActive(true);
            
            audioSource.volume = 0f;
            audioSource.clip = ambient.Clip;
            audioSource.loop = true;
            audioSource.Play();

            IEnumerator fadeOperation = AudioSourceOperations.FadeVolume(audioSource, 0f, ambient.Volume, ambient.FadeInConfig.Duration, ambient.FadeInConfig.Easing);
            while (activeAmbientSources.ContainsKey(ambient.ID) && fadeOperation.MoveNext())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Runs to the end even if the same ID is started again meanwhile; the source is stopped
        /// and deactivated, but its clip is left set.
        /// </summary>
        private IEnumerator stopAmbient(AmbientAudioComponent ambient, AudioSource audioSource)
        {
            IEnumerator operation = AudioSourceOperations.FadeVolume(audioSource, ambient.Volume, 0f, ambient.FadeOutConfig.Duration, ambient.FadeOutConfig.Easing);

            while (operation.MoveNext())
            {
                yield return null;
            }

            audioSource.Stop();
            audioSource.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same pattern as StartAmbient, on the random ambient pool and dictionary.
        /// </summary>
        public void StartRandomAmbient(AmbientRandomComponent ambientRandomComponent)
        {
            if (activeRandomAmbientSources.ContainsKey(ambientRandomComponent.ID) == false)
            {
                AudioSource audioSource = ambientRandomSources.GetPooledObject();
                audioSource.transform.SetPositionAndRotation(ambientRandomComponent.Position, ambientRandomComponent.Rotation);
                activeRandomAmbientSources.Add(ambientRandomComponent.ID, audioSource);
                this.StartCoroutine(startRandomAmbient(ambientRandomComponent, audioSource));
            }
        }
        
        public void StopRandomAmbient(AmbientRandomComponent ambientRandomComponent)
        {
            if (activeRandomAmbientSources.TryGetValue(ambientRandomComponent.ID, out AudioSource audioSource))
            {
                activeRandomAmbientSources.Remove(ambientRandomComponent.ID);
                this.StartCoroutine(stopRandomAmbient(ambientRandomComponent, audioSource));
            }
        }
        
        /// <summary>
        /// Sets no clip and never calls Play; sound comes only from PlayOneShot calls at random
        /// intervals for as long as the ID stays in activeRandomAmbientSources.
        /// </summary>
        private IEnumerator startRandomAmbient(AmbientRandomComponent ambient, AudioSource audioSource)
        {
            audioSource.gameObject.SetActive(true);

            audioSource.volume = 0f;

            // For example, with MinWaitTime 2 and MaxWaitTime 5 the first draw might be 3.2;
            // deltaTime is subtracted each frame, and once the timer drops below 0 a new wait, a
            // new pitch and a new clip are drawn.
            float randomTimer = UnityEngine.Random.Range(ambient.MinWaitTime, ambient.MaxWaitTime);
            
            IEnumerator fadeOperation = AudioSourceOperations.FadeVolume(audioSource, 0f, ambient.Volume, ambient.FadeInConfig.Duration, ambient.FadeInConfig.Easing);
            while (activeRandomAmbientSources.ContainsKey(ambient.ID))
            {
                // The fade is advanced one step every frame and its result is ignored, so calls
                // continue after the fade has finished.
                fadeOperation.MoveNext();

                randomTimer -= Time.deltaTime;

                if (randomTimer < 0)
                {
                    randomTimer = UnityEngine.Random.Range(ambient.MinWaitTime, ambient.MaxWaitTime);
                    float randomPitch = UnityEngine.Random.Range(ambient.lowPitchRange, ambient.highPitchRange);
                        
                    // Pitch is set on the whole source, so it also applies to one-shots from
                    // earlier triggers that are still playing.
                    audioSource.pitch = randomPitch;
                        
                    if (ambient.AmbientRandomSfx != null)
                    {
                        AudioClip randomClip = ambient.AmbientRandomSfx.GetClip();
                        if (randomClip != null)
                        {
                            audioSource.PlayOneShot(randomClip);
                        }
                    }
                }
                
                yield return null;
            }
        }

        /// <summary>
        /// Mirrors stopRandomAmbient's counterpart for looping ambients: a full fade-out, then Stop
        /// and deactivate.
        /// </summary>
        private IEnumerator stopRandomAmbient(AmbientRandomComponent ambient, AudioSource audioSource)
        {
            IEnumerator operation = AudioSourceOperations.FadeVolume(audioSource, ambient.Volume, 0f, ambient.FadeOutConfig.Duration, ambient.FadeOutConfig.Easing);

            while (operation.MoveNext())
            {
                yield return null;
            }

            audioSource.Stop();
            audioSource.gameObject.SetActive(false);
        }

        /// <summary>
        /// A null clip returns null without touching the pool, which the commands' IsDone treats as
        /// already finished. The returned source lets callers poll isPlaying or pass it to StopSFX.
        /// </summary>
        public AudioSource PlaySFX(AudioClip audioClip)
        {
            if (audioClip == null)
                return null;

            AudioSource audioSource = sfxSources.GetPooledObject();
            // A source that ended on its own is never removed from the list, so this check keeps a
            // reused source listed only once.
            if (activeSFXSources.Contains(audioSource) == false)
            {
                activeSFXSources.Add(audioSource);
            }
            IEnumerator operation = handleSFX(audioSource, audioClip);
            this.StartCoroutine(operation);
            return audioSource;
        }

        /// <summary>
        /// Only removes the source from the list; handleSFX sees this on its next frame and fades
        /// the sound out. Null and unlisted sources are ignored.
        /// </summary>
        public void StopSFX(AudioSource audioSource)
        {
            if (audioSource == null)
                return;
            
            if (activeSFXSources.Contains(audioSource))
            {
                activeSFXSources.Remove(audioSource);
            }
        }

        /// <summary>
        /// Waits while the source is listed and playing. If it leaves the loop still playing, the
        /// only case is removal by StopSFX, and it fades out over 0.05 s instead of cutting at
        /// once. Afterwards the source is stopped, deactivated and emptied.
        /// </summary>
        public IEnumerator handleSFX(AudioSource audioSource, AudioClip audioClip)
        {
            audioSource.volume = 1f;
            audioSource.clip = audioClip;
            audioSource.gameObject.SetActive(true);

            audioSource.Play();

            while (activeSFXSources.Contains(audioSource) && audioSource.isPlaying)
            {
                yield return null;
            }

            if (audioSource.isPlaying)
            {
                yield return AudioSourceOperations.FadeVolume(audioSource, 1f, 0f, 0.05f);
            }
            
            audioSource.Stop();
            audioSource.gameObject.SetActive(false);

            audioSource.clip = null;
            audioSource.volume = 0f;
        }

        /// <summary>
        /// Takes a 0..1 value through getVolume, so a value of 0 writes the -40 dB floor rather
        /// than full silence.
        /// </summary>
        public void SetMasterVolume(float masterVolume)
        {
            muteMixerProperty.SetFloat(getVolume(masterVolume));
        }

        /// <summary>
        /// Reapplies the stored mute preference, undoing any value set by SetMasterVolume.
        /// </summary>
        public void ClearMasterVolume()
        {
            onMuteSettingChanged();
        }

        /// <summary>
        /// Muted maps to the 0 slider value and unmuted to 1, which is 0 dB.
        /// </summary>
        private void onMuteSettingChanged()
        {
            bool isMuted = playerPrefsSystem.GetBool(muteSettingsRef);
            SetMasterVolume(isMuted ? 0f : 1f);
        }

        /// <summary>
        /// Each of these handlers reads one 0..1 preference and writes it to its mixer parameter
        /// through getVolume.
        /// </summary>
        private void onSFXVolumeSettingChanged()
        {
            float sfxVolume = playerPrefsSystem.GetFloat(sfxVolumeSettingRef);
            sfxVolumeProperty.SetFloat(getVolume(sfxVolume));
        }

        private void onBackgroundVolumeSettingChanged()
        {
            float backgroundVolume = playerPrefsSystem.GetFloat(backgroundVolumeSettingRef);
            backgroundVolumeProperty.SetFloat(getVolume(backgroundVolume));
        }

        private void onAmbientVolumeSettingChanged()
        {
            float ambientVolume = playerPrefsSystem.GetFloat(ambientVolumeSettingRef);
            ambientVolumeProperty.SetFloat(getVolume(ambientVolume));
        }

        private void onVOVolumeSettingChanged()
        {
            float  voVolume = playerPrefsSystem.GetFloat(voVolumeSettingRef);
            voVolumeProperty.SetFloat(getVolume(voVolume));
        }

        /// <summary>
        /// Preference keys not in settingsDict are ignored.
        /// </summary>
        private void onPlayerPrefsChangedEvent(CBDatabaseRef playerPrefRef)
        {
            if (settingsDict.TryGetValue(playerPrefRef.KeyId, out EmptyDelegate del))
            {
                del.Invoke();
            }
        }

        /// <summary>
        /// The same key keeps the current music playing across screens. Unlike SetBackgroundMusic,
        /// this uses the active fade-in config as well, so the new track fades in.
        /// </summary>
        private void onScreenChangeFinishedEvent(CBDatabaseRef targetScreenRef)
        {
            CBDatabaseRef backgroundMusicRef = screenSystem.GetBackgroundMusic(targetScreenRef);
            if (activeBackgroundMusicRef.KeyId != backgroundMusicRef.KeyId)
            {
                if (currentMusicCoroutine != null)
                {
                    this.StopCoroutine(currentMusicCoroutine);
                    currentMusicCoroutine = null;
                }

                currentMusicCoroutine = this.StartCoroutine(changeMusic(backgroundMusicRef, activeMusicFadeOutConfig, activeMusicFadeInConfig));
            }
        }

        /// <summary>
        /// Cancels any pending change, then starts a fade-out that is not stored in
        /// currentMusicCoroutine. Clearing the source and key means the next screen change starts
        /// music from scratch, and its stopMusic call receives null and skips.
        /// </summary>
        private void onSceneChangeFinishedEvent()
        {
            if (currentMusicCoroutine != null)
            {
                this.StopCoroutine(currentMusicCoroutine);
                currentMusicCoroutine = null;
            }

            base.StartCoroutine(stopMusic(activeMusicSource, activeMusicFadeOutConfig));
            activeMusicSource = null;
            activeBackgroundMusicRef.KeyId = emptyReference.KeyId;
        }

        /// <summary>
        /// Same steps as onSceneChangeFinishedEvent, run on every ToggleMenuEvent.
        /// </summary>
        private void onShowMenuEvent()
        {
            if (currentMusicCoroutine != null)
            {
                this.StopCoroutine(currentMusicCoroutine);
                currentMusicCoroutine = null;
            }
            
            base.StartCoroutine(stopMusic(activeMusicSource, activeMusicFadeOutConfig));
            activeMusicSource = null;
            activeBackgroundMusicRef.KeyId = emptyReference.KeyId;
        }
        

        /// <summary>
        /// Holds one AudioSource in a readonly field set by the constructor.
        /// </summary>
        public class AudioData
        {
            public readonly AudioSource audioSource;
            
            public AudioData(AudioSource source)
            {
                audioSource = source;
            }
        }
    }
}
