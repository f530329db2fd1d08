/*
 * Runs a language panel where text and voice-over choices stay in their dropdowns until apply
 * writes the selected entries' key IDs to player prefs, while clear and back reload the stored
 * IDs. The systems are shared statically and fetched in Awake. Start builds both dropdowns from
 * the localisation system's language lists and selects the stored languages. Any language edit
 * enables and brightens the apply and clear group, and apply or clear disables it again. The
 * subtitles toggle is not staged and saves its preference on every change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using ZalveTec.Systems;
using ZalveTec.Settings;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class LanguageOptions : MonoBehaviour, CBComponent<PlayerPrefsSystem>, CBComponent<LocalisationSystem>
    {
        [Header("References")]
        [SerializeField]
        private Button backButton;

        [Space]

        [SerializeField]
        private TMP_Dropdown textLanguageDropdown;

        [SerializeField]
        private Button textLanguageButtonLeft;

        [SerializeField]
        private Button textLanguageButtonRight;

        [SerializeField]
        private TMP_Dropdown voLanguageDropdown;

        [SerializeField]
        private Button voLanguageButtonLeft;

        [SerializeField]
        private Button voLanguageButtonRight;

        [Space]

        [SerializeField]
        private CanvasGroup buttonsGroup;

        [SerializeField]
        private Button applyButton;

        [SerializeField]
        private Button clearButton;

        [SerializeField]
        private Toggle subtitlesToggle;

        /// <summary>
        /// Player-prefs keys for the two language IDs, the subtitle flag, and a flag that apply
        /// sets to true after saving.
        /// </summary>
        [Header("Settings Config")]
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef useCustomLanguagesSettingRef;

        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef textLanguageSettingRef;

        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef voLanguageSettingRef;

        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef showSubtitlesRef;

        [Header("Config")]
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float buttonGroupActiveAlpha;

        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float buttonGroupInactiveAlpha;

        /// <summary>
        /// Entries in dropdown order, so a dropdown index selects the entry whose KeyID is saved.
        /// Options display KeyName, but matching and saving use KeyID.
        /// </summary>
        private List<LanguageDatabaseEntry> textLanguages;

        private List<LanguageDatabaseEntry> voLanguages;

        /// <summary>
        /// Static, so all instances share one reference. A system registered before Awake is kept,
        /// because Awake only fills fields that are still null.
        /// </summary>
        private static PlayerPrefsSystem playerPrefsSystem = null;

        private static LocalisationSystem localisationSystem = null;

        public void RegisterSystem(PlayerPrefsSystem System)
        {
            playerPrefsSystem = System;
        }

        public void RegisterSystem(LocalisationSystem System)
        {
            localisationSystem = System;
        }

        private void Awake()
        {
            if (playerPrefsSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }

            if (localisationSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
            }
        }

        private void Start()
        {
            // Stored IDs are read before the lists are built. An ID that matches no entry makes
            // FindIndex return -1, and that value is passed to the dropdown unchanged.
            var tTextLanguageRef = playerPrefsSystem.GetString(textLanguageSettingRef);
            var tVOLanguageRef = playerPrefsSystem.GetString(voLanguageSettingRef);

            textLanguages = localisationSystem.GetTextLanguages();
            // Options are appended in list order, so indices line up only while the dropdown
            // starts with no options.
            textLanguageDropdown.AddOptions(textLanguages.ConvertAll(t => t.EntryKey.KeyName));
            textLanguageDropdown.value = textLanguages.FindIndex(t => t.EntryKey.KeyID == tTextLanguageRef);

            voLanguages = localisationSystem.GetVOLanguages();
            voLanguageDropdown.AddOptions(voLanguages.ConvertAll(t => t.EntryKey.KeyName));
            voLanguageDropdown.value = voLanguages.FindIndex(t => t.EntryKey.KeyID == tVOLanguageRef);

            // Setting the toggle fires onSubtitleToggleValueChanged when the value differs, which
            // writes the same stored value back.
            subtitlesToggle.isOn = playerPrefsSystem.GetBool(showSubtitlesRef);

            // Must follow the dropdown assignments, because their change handlers enable the
            // group.
            buttonsGroup.interactable = false;
            buttonsGroup.alpha = buttonGroupInactiveAlpha;
        }

        /// <summary>
        /// Listeners are added on each enable and removed in OnDisable, so re-enabling the panel
        /// never stacks duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            // Back discards staged language choices like clear.
            backButton.onClick.AddListener(onClearButtonSubmitted);

            textLanguageDropdown.onValueChanged.AddListener(onTextLanguageDropdownValueChanged);

            textLanguageButtonLeft.onClick.AddListener(onTextLanguageButtonLeftSubmit);

            textLanguageButtonRight.onClick.AddListener(onTextLanguageButtonRightSubmit);

            voLanguageDropdown.onValueChanged.AddListener(onVOLanguageDropdownValueChanged);

            voLanguageButtonLeft.onClick.AddListener(onVOLanguageButtonLeftSubmit);

            voLanguageButtonRight.onClick.AddListener(onVOLanguageButtonRightSubmit);

            subtitlesToggle.onValueChanged.AddListener(onSubtitleToggleValueChanged);

            applyButton.onClick.AddListener(onApplyButtonSubmitted);

            clearButton.onClick.AddListener(onClearButtonSubmitted);
        }

        private void OnDisable()
        {
            backButton.onClick.RemoveListener(onClearButtonSubmitted);

            textLanguageDropdown.onValueChanged.RemoveListener(onTextLanguageDropdownValueChanged);

            textLanguageButtonLeft.onClick.RemoveListener(onTextLanguageButtonLeftSubmit);

            textLanguageButtonRight.onClick.RemoveListener(onTextLanguageButtonRightSubmit);

            voLanguageDropdown.onValueChanged.RemoveListener(onVOLanguageDropdownValueChanged);

            voLanguageButtonLeft.onClick.RemoveListener(onVOLanguageButtonLeftSubmit);

            voLanguageButtonRight.onClick.RemoveListener(onVOLanguageButtonRightSubmit);

            subtitlesToggle.onValueChanged.RemoveListener(onSubtitleToggleValueChanged);

            applyButton.onClick.RemoveListener(onApplyButtonSubmitted);

            clearButton.onClick.RemoveListener(onClearButtonSubmitted);
        }

        private void OnDestroy()
        {
            textLanguageDropdown.onValueChanged.RemoveListener(onTextLanguageDropdownValueChanged);

            textLanguageButtonLeft.onClick.RemoveListener(onTextLanguageButtonLeftSubmit);

            textLanguageButtonRight.onClick.RemoveListener(onTextLanguageButtonRightSubmit);

            voLanguageDropdown.onValueChanged.RemoveListener(onVOLanguageDropdownValueChanged);

            voLanguageButtonLeft.onClick.RemoveListener(onVOLanguageButtonLeftSubmit);

            voLanguageButtonRight.onClick.RemoveListener(onVOLanguageButtonRightSubmit);

            subtitlesToggle.onValueChanged.RemoveListener(onSubtitleToggleValueChanged);

            applyButton.onClick.RemoveListener(onApplyButtonSubmitted);

            clearButton.onClick.RemoveListener(onClearButtonSubmitted);
        }

        /// <summary>
        /// A language edit only marks the panel as changed, and nothing is saved until apply.
        /// </summary>
        private void onTextLanguageDropdownValueChanged(int index)
        {
            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        private void onVOLanguageDropdownValueChanged(int index)
        {
            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        /// <summary>
        /// Unlike the languages, the subtitle choice is saved at once, and neither clear nor back
        /// reverts it.
        /// </summary>
        private void onSubtitleToggleValueChanged(bool value)
        {
            playerPrefsSystem.SetBool(showSubtitlesRef, value);
        }

        /// <summary>
        /// Steps to the previous language and wraps from the first to the last, so with four
        /// languages 0 becomes 3. The explicit enable below covers a single language, where the
        /// value stays 0 and no change event fires.
        /// </summary>
        private void onTextLanguageButtonLeftSubmit()
        {
            int index = textLanguageDropdown.value - 1;

            if (index < 0)
            {
                index = textLanguageDropdown.options.Count - 1;
            }

            textLanguageDropdown.value = index;

            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        /// <summary>
        /// Steps to the next language and wraps past the last back to 0, so with four languages 3
        /// becomes 0.
        /// </summary>
        private void onTextLanguageButtonRightSubmit()
        {
            int index = textLanguageDropdown.value + 1;

            if (index >= textLanguageDropdown.options.Count)
            {
                index = 0;
            }

            textLanguageDropdown.value = index;

            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        /// <summary>
        /// Same wrapping as the text language buttons, applied to the voice-over dropdown.
        /// </summary>
        private void onVOLanguageButtonLeftSubmit()
        {
            int index = voLanguageDropdown.value - 1;

            if (index < 0)
            {
                index = voLanguageDropdown.options.Count - 1;
            }

            voLanguageDropdown.value = index;

            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        private void onVOLanguageButtonRightSubmit()
        {
            int index = voLanguageDropdown.value + 1;

            if (index >= voLanguageDropdown.options.Count)
            {
                index = 0;
            }

            voLanguageDropdown.value = index;

            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        /// <summary>
        /// Looks up each selected entry by dropdown index and saves its KeyID, which relies on list
        /// and options sharing order.
        /// </summary>
        private void onApplyButtonSubmitted()
        {
            buttonsGroup.interactable = false;
            buttonsGroup.alpha = buttonGroupInactiveAlpha;

            playerPrefsSystem.SetString(textLanguageSettingRef, textLanguages[textLanguageDropdown.value].EntryKey.KeyID);
            playerPrefsSystem.SetString(voLanguageSettingRef, voLanguages[voLanguageDropdown.value].EntryKey.KeyID);

            // The flag ends up true. Writing false first means its stored value changes on every
            // apply, even when it was already true.
            playerPrefsSystem.SetBool(useCustomLanguagesSettingRef, false);
            playerPrefsSystem.SetBool(useCustomLanguagesSettingRef, true);
        }

        /// <summary>
        /// Re-reads the stored IDs so both dropdowns return to the last applied languages.
        /// </summary>
        private void onClearButtonSubmitted()
        {
            buttonsGroup.interactable = false;
            buttonsGroup.alpha = buttonGroupInactiveAlpha;

            var tTextLanguageRef = playerPrefsSystem.GetString(textLanguageSettingRef);
            var tVOLanguageRef = playerPrefsSystem.GetString(voLanguageSettingRef);

            textLanguageDropdown.value = textLanguages.FindIndex(t => t.EntryKey.KeyID == tTextLanguageRef);
            voLanguageDropdown.value = voLanguages.FindIndex(t => t.EntryKey.KeyID == tVOLanguageRef);
        }
    }
}
