/*
 * Draws a developer-only panel near the top-left corner for editing the mute flag and four volume
 * settings stored through PlayerPrefsSystem. LateUpdate flips the panel on or off with F11, but
 * only when DebugExtension reports a developer. While the panel is shown, OnGUI reads each
 * setting, draws a toggle or a slider, and writes the result straight back. Both systems sit in
 * static fields that the first instance's Awake fills.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Settings;

namespace ZalveTec.Larry
{
    public class AudioSystemSettingsDebugView : MonoBehaviour, CBComponent<AudioSystem>, CBComponent<PlayerPrefsSystem>
    {
        /// <summary>
        /// Each reference names one PlayerPrefsDatabase entry, which GetBool, SetBool, GetFloat and
        /// SetFloat use as the key.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef muteSettingsRef;

        [SerializeField, CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef sfxVolumeSettingRef;

        [SerializeField, CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef backgroundVolumeSettingRef;

        [SerializeField, CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef ambientVolumeSettingRef;

        [SerializeField, CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef voVolumeSettingRef;

        private static AudioSystem audioSystem;
        private static PlayerPrefsSystem playerPrefsSystem;


        /// <summary>
        /// Starts false, so the panel stays hidden until F11 is pressed.
        /// </summary>
        private bool _displayGUI;

        public void RegisterSystem(AudioSystem System)
        {
            audioSystem = System;
        }
        public void RegisterSystem(PlayerPrefsSystem System)
        {
            playerPrefsSystem = System;
        }


        private void Awake()
        {
            if (audioSystem == null)
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());

            if (playerPrefsSystem == null)
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
        }
        private void LateUpdate()
        {
            // Checked in LateUpdate with GetKeyDown, so one key press toggles the panel exactly
            // once.
            if (DebugExtension.isDeveloper() && UnityEngine.Input.GetKeyDown(KeyCode.F11))
                _displayGUI = !_displayGUI;
        }
        private void OnGUI()
        {
            if (_displayGUI)
            {
                // A fixed 300 by 300 pixel area placed 20 pixels in from the top-left corner; all
                // five rows must fit inside it.
                GUILayout.BeginArea(new Rect(20, 20, 300, 300));

                GUILayout.BeginHorizontal();
                GUILayout.Label(new GUIContent("Mute"), GUILayout.Width(150f));
                bool mute = GUILayout.Toggle(playerPrefsSystem.GetBool(muteSettingsRef), GUIContent.none);
                // Written back on every OnGUI pass, even when the toggle did not change.
                playerPrefsSystem.SetBool(muteSettingsRef, mute);
                GUILayout.EndHorizontal();

                drawVolumeSlider(sfxVolumeSettingRef, new GUIContent("SFX Volume"));
                drawVolumeSlider(backgroundVolumeSettingRef, new GUIContent("Background Volume"));
                drawVolumeSlider(ambientVolumeSettingRef, new GUIContent("Ambient Volume"));
                drawVolumeSlider(voVolumeSettingRef, new GUIContent("VO Volume"));

                GUILayout.EndArea();
            }
        }
        /// <summary>
        /// Draws one row: a 150-pixel label, then a slider from 0 to 1 seeded from the stored
        /// float. Whatever the slider returns is stored again on each pass.
        /// </summary>
        private void drawVolumeSlider(CBDatabaseRef settingRef, GUIContent content)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(content, GUILayout.Width(150f));
            float sfxVolume = GUILayout.HorizontalSlider(playerPrefsSystem.GetFloat(settingRef), 0, 1f);
            playerPrefsSystem.SetFloat(settingRef, sfxVolume);
            GUILayout.EndHorizontal();
        }
    }
}
