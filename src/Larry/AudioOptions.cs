/*
 * Binds the audio options widgets, a mute toggle and four volume sliders, to stored player
 * preference values. Awake finds the preferences system, OnEnable attaches the change listeners,
 * and Start then copies the stored values into the widgets. From then on each widget change is
 * written straight back through the preferences system, and muting also dims and locks the group
 * that holds the sliders.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalveTec.Databases;
using ZalveTec.Settings;
using ZalveTec.Systems;

namespace ZalveTec.Larry {
    public class AudioOptions : MonoBehaviour, CBComponent<PlayerPrefsSystem> {
        [Header("References")]
        [SerializeField]
        private Toggle muteToggle;
        [SerializeField]
        private CanvasGroup volumeSliderGroup;
        [SerializeField]
        private Slider sfxVolumeSlider;
        [SerializeField]
        private Slider musicVolumeSlider;
        [SerializeField]
        private Slider ambientVolumeSlider;
        [SerializeField]
        private Slider voVolumeSlider;

        [Header("Settings Configs")]
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef muteSettingsRef;
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        [Space]
        private CBDatabaseRef sfxVolumeSettingRef;
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        [Space]
        private CBDatabaseRef musicVolumeSettingRef;
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        [Space]
        private CBDatabaseRef ambientVolumeSettingRef;
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        [Space]
        private CBDatabaseRef voVolumeSettingRef;

        /// <summary>
        /// Alpha of the slider group while sound is on; the inactive value below is used while
        /// muted. Both are kept between 0 and 1.
        /// </summary>
        [Header("Config")]
        [SerializeField]
        [Range(0,1f)]
        private float volumeSliderGroupActiveAlpha;
        [SerializeField]
        [Range(0, 1f)]
        private float volumeSliderGroupInactiveAlpha;

        /// <summary>
        /// Static, so one registration serves every instance of this component.
        /// </summary>
        private static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        /// <summary>
        /// Only asks the system manager when nothing has registered a system yet, so an earlier
        /// RegisterSystem call wins.
        /// </summary>
        void Awake() {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
        }

        /// <summary>
        /// OnEnable runs before Start, so the listeners are already attached here; a load that
        /// changes a widget's value fires its handler, which writes the same value back.
        /// </summary>
        void Start() {
            muteToggle.isOn = playerPrefsSystem.GetBool(muteSettingsRef);
            // Done here as well because a toggle that already shows the stored value raises no
            // change event, so the handler would leave the group untouched.
            volumeSliderGroup.interactable = !muteToggle.isOn;
            volumeSliderGroup.alpha = !muteToggle.isOn ? volumeSliderGroupActiveAlpha : volumeSliderGroupInactiveAlpha;
            sfxVolumeSlider.value = playerPrefsSystem.GetFloat(sfxVolumeSettingRef);
            musicVolumeSlider.value = playerPrefsSystem.GetFloat(musicVolumeSettingRef);
            ambientVolumeSlider.value = playerPrefsSystem.GetFloat(ambientVolumeSettingRef);
            voVolumeSlider.value = playerPrefsSystem.GetFloat(voVolumeSettingRef);
        }

        private void OnEnable() {
            muteToggle.onValueChanged.AddListener(onMuteToggleValueChanged);
            sfxVolumeSlider.onValueChanged.AddListener(onSFXVolumeValueChanged);
            musicVolumeSlider.onValueChanged.AddListener(onMusicVolumeValueChanged);
            ambientVolumeSlider.onValueChanged.AddListener(onAmbientVolumeValueChanged);
            voVolumeSlider.onValueChanged.AddListener(onVoiceOverVolumeValueChanged);
        }

        private void OnDisable() {
            muteToggle.onValueChanged.RemoveListener(onMuteToggleValueChanged);
            sfxVolumeSlider.onValueChanged.RemoveListener(onSFXVolumeValueChanged);
            musicVolumeSlider.onValueChanged.RemoveListener(onMusicVolumeValueChanged);
            ambientVolumeSlider.onValueChanged.RemoveListener(onAmbientVolumeValueChanged);
            voVolumeSlider.onValueChanged.RemoveListener(onVoiceOverVolumeValueChanged);
        }

        /// <summary>
        /// Repeats the removal from OnDisable; removing a listener that is no longer attached has
        /// no effect.
        /// </summary>
        private void OnDestroy() {
            muteToggle.onValueChanged.RemoveListener(onMuteToggleValueChanged);
            sfxVolumeSlider.onValueChanged.RemoveListener(onSFXVolumeValueChanged);
            musicVolumeSlider.onValueChanged.RemoveListener(onMusicVolumeValueChanged);
            ambientVolumeSlider.onValueChanged.RemoveListener(onAmbientVolumeValueChanged);
            voVolumeSlider.onValueChanged.RemoveListener(onVoiceOverVolumeValueChanged);
        }

        /// <summary>
        /// Muting (true) stores the flag, makes the sliders non-interactable and applies the
        /// inactive alpha; unmuting restores both.
        /// </summary>
        private void onMuteToggleValueChanged(bool value) {
            playerPrefsSystem.SetBool(muteSettingsRef, value);
            volumeSliderGroup.interactable = !value;
            volumeSliderGroup.alpha = !value ? volumeSliderGroupActiveAlpha : volumeSliderGroupInactiveAlpha;
        }

        /// <summary>
        /// Each volume handler stores the slider value as soon as it changes.
        /// </summary>
        private void onSFXVolumeValueChanged(float value) {
            playerPrefsSystem.SetFloat(sfxVolumeSettingRef, value);
        }

        private void onMusicVolumeValueChanged(float value) {
            playerPrefsSystem.SetFloat(musicVolumeSettingRef, value);
        }

        private void onAmbientVolumeValueChanged(float value) {
            playerPrefsSystem.SetFloat(ambientVolumeSettingRef, value);
        }

        private void onVoiceOverVolumeValueChanged(float value) {
            playerPrefsSystem.SetFloat(voVolumeSettingRef, value);
        }
    }
}
