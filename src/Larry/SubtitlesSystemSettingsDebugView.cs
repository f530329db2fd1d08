/*
 * Adds a developer-only on-screen toggle for the show-subtitles player preference. In developer
 * mode, F11 flips _displayGUI in LateUpdate. OnGUI then draws a labelled checkbox in a 300 by 300
 * area near the top right corner. Both systems are cached in static fields and are resolved in
 * Awake by the first instance.
 */
using ZalveTec.Settings;
using ZalveTec.Systems;
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry {

    public class SubtitlesSystemSettingsDebugView : MonoBehaviour, CBComponent<SubtitleSystem>, CBComponent<PlayerPrefsSystem> {
        [SerializeField, CBDatabaseRefType(typeof(PlayerPrefsDatabase))] private CBDatabaseRef showSubtitlesRef = default;

        private static SubtitleSystem subtitleSystem;
        private static PlayerPrefsSystem playerPrefsSystem;

        private bool _displayGUI = false;

        public void RegisterSystem(SubtitleSystem System) {
            subtitleSystem = System;
        }

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        private void Awake() {
            if (subtitleSystem == null) {
                RegisterSystem(SystemManager.GetSystem<SubtitleSystem>());
            }
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
        }

        private void LateUpdate() {
            if (DebugExtension.isDeveloper()) {
                if (UnityEngine.Input.GetKeyDown(KeyCode.F11)) {
                    _displayGUI = !_displayGUI;
                }
            }
        }

        private void OnGUI() {
            if (_displayGUI) {
                //Container
                GUILayout.BeginArea(new Rect(Screen.width - 340, 20, 300, 300));
                
                GUILayout.BeginHorizontal();
                GUILayout.Label(new GUIContent("Show Subtitles"), GUILayout.Width(150));
                
                bool newValue = GUILayout.Toggle(playerPrefsSystem.GetBool(showSubtitlesRef), GUIContent.none);
                // Writes the toggle's value back on every OnGUI call, even when it has not
                // changed.
                playerPrefsSystem.SetBool(showSubtitlesRef, newValue);
                
                GUILayout.EndHorizontal();

                //Close container
                GUILayout.EndArea();
            }
        }
    }
}
