/*
 * Developer-only on-screen panel for choosing text and voice-over languages. LateUpdate toggles
 * the panel on F2 when DebugExtension.isDeveloper() is true. OnGUI then draws it in the
 * bottom-right corner, with buttons that open one of two list windows. Each window reads a
 * language list from the localisation system and writes the chosen entry's key ID straight into a
 * player preference. Apply sets the custom-languages preference. The visibility flags are plain
 * fields, so the panel state lasts only as long as this component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
    using Localisation;
    using Settings;
    using Systems;

    public class LocalisationSystemSettingsDebugView : MonoBehaviour, CBComponent<LocalisationSystem>, CBComponent<PlayerPrefsSystem>
    {
        #region References

        [Header("Config")]
        [SerializeField]
        [Databases.CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private Databases.CBDatabaseRef useCustomLanguagesSettingRef;
        [SerializeField]
        [Databases.CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private Databases.CBDatabaseRef textLanguageSettingRef;
        [SerializeField]
        [Databases.CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private Databases.CBDatabaseRef voLanguageSettingRef;
        #endregion

        #region Private Attribute
        /// <summary>
        /// Changed only from LateUpdate and OnGUI. Every button that sets one window flag clears
        /// the other, so at most one of the two is ever true.
        /// </summary>
        private bool _displayGUI = false;
        private bool _displayTextLanguage = false;
        private bool _displayVOLanguage = false;

        private static LocalisationSystem localisationSystem;
        private static PlayerPrefsSystem playerPrefsSystem;

        /// <summary>
        /// Shared by both windows, so the scroll offset carries over when switching between the
        /// text and VO lists.
        /// </summary>
        private Vector2 scrollviewPosition = Vector2.zero;
        #endregion

        #region Monobehaviour Methods
        public void RegisterSystem(LocalisationSystem System)
        {
            localisationSystem = System;
        }
        public void RegisterSystem(PlayerPrefsSystem System)
        {
            playerPrefsSystem = System;
        }
        private void Awake()
        {
            if (localisationSystem == null) { RegisterSystem(SystemManager.GetSystem<LocalisationSystem>()); }
            if (playerPrefsSystem == null) { RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>()); }
        }
        private void LateUpdate()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding F2 flips the
            // panel once.
            if (DebugExtension.isDeveloper() && UnityEngine.Input.GetKeyDown(KeyCode.F2))
            {
                _displayGUI = !_displayGUI;
            }
        }
        private void OnGUI()
        {
            if (_displayGUI)
            {
                // A 300 by 300 area placed 20 pixels from the right and bottom edges; the flexible
                // space pushes the controls to its bottom.
                GUILayout.BeginArea(new Rect(Screen.width - 320, Screen.height - 320, 300, 300));
                {
                    GUILayout.FlexibleSpace();
                    GUILayout.BeginHorizontal();
                    {
                        GUILayout.Label(new GUIContent("Text Language"), GUILayout.Width(150));
                        if (GUILayout.Button(new GUIContent("Select")))
                        {
                            _displayTextLanguage = !_displayTextLanguage;
                            _displayVOLanguage = false;
                        }
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    {
                        GUILayout.Label(new GUIContent("VO Language"), GUILayout.Width(150));
                        if (GUILayout.Button(new GUIContent("Select")))
                        {
                            _displayTextLanguage = false;
                            _displayVOLanguage = !_displayVOLanguage;
                        }
                    }
                    GUILayout.EndHorizontal();
                    if (GUILayout.Button("Apply"))
                    {
                        // Writing false and then true makes the preference pass through a change
                        // even when it was already true, and it always ends true.
                        playerPrefsSystem.SetBool(useCustomLanguagesSettingRef, false);
                        playerPrefsSystem.SetBool(useCustomLanguagesSettingRef, true);
                        _displayTextLanguage = false;
                        _displayVOLanguage = false;
                    }

                    if(_displayTextLanguage)
                    {
                        // Both windows use ID 1, which works because at most one of the two flags
                        // is set. Each window is placed 20 pixels from the top, to the left of the
                        // panel, and spans the screen height minus 40.
                        GUILayout.Window(1, new Rect(Screen.width - 640, 20, 300, Screen.height - 40), drawTextLanguageWindow, new GUIContent("Text Languages"));
                    }
                    if (_displayVOLanguage)
                    {
                        GUILayout.Window(1, new Rect(Screen.width - 640, 20, 300, Screen.height - 40), drawVOLanguageWindow, new GUIContent("VO Languages"));
                    }

                }
                GUILayout.EndArea();
            }
        }
        private void drawTextLanguageWindow(int windowId)
        {
            scrollviewPosition = GUILayout.BeginScrollView(scrollviewPosition);
            {
                List<LanguageDatabaseEntry> entryList = localisationSystem.GetTextLanguages();
                List<string> stringList = entryList.ConvertAll(l => l.EntryKey.KeyName);
                // The stored language ID is matched against each entry's KeyID. If none matches,
                // FindIndex gives -1 and the grid shows no selection, so any click then counts as
                // a change.
                string languageId = playerPrefsSystem.GetString(textLanguageSettingRef);
                int selectedId = entryList.FindIndex((LanguageDatabaseEntry l) => { return l.EntryKey.KeyID == languageId; });
                // One-column list. The grid returns the clicked index, or the index passed in when
                // nothing was clicked during this event.
                int newSelection = GUILayout.SelectionGrid(selectedId, stringList.ToArray(), 1);
                if (selectedId != newSelection)
                {
                    // Saved as soon as the entry is clicked, without waiting for Apply.
                    playerPrefsSystem.SetString(textLanguageSettingRef, entryList[newSelection].EntryKey.KeyID);
                }
            }
            GUILayout.EndScrollView();
            if (GUILayout.Button("Close"))
            {
                _displayTextLanguage = false;
            }
        }
        private void drawVOLanguageWindow(int windowId)
        {
            scrollviewPosition = GUILayout.BeginScrollView(scrollviewPosition);
            {
                // Same flow as the text window, using the VO language list and the VO preference.
                List<LanguageDatabaseEntry> entryList = localisationSystem.GetVOLanguages();
                List<string> stringList = entryList.ConvertAll(l => l.EntryKey.KeyName);
                string languageId = playerPrefsSystem.GetString(voLanguageSettingRef);
                int selectedId = entryList.FindIndex((LanguageDatabaseEntry l) => { return l.EntryKey.KeyID == languageId; });
                int newSelection = GUILayout.SelectionGrid(selectedId, stringList.ToArray(), 1);
                if (selectedId != newSelection)
                {
                    playerPrefsSystem.SetString(voLanguageSettingRef, entryList[newSelection].EntryKey.KeyID);
                }
            }
            GUILayout.EndScrollView();
            if (GUILayout.Button("Close"))
            {
                _displayVOLanguage = false;
            }
        }
        #endregion

    }
}
