/*
 * Runs a graphics settings panel where resolution and fullscreen edits are held in the widgets
 * until apply sends them to the settings system, while clear and back reload the live values. The
 * systems are shared statically and fetched in Awake. Start fills the widgets, and OnEnable has
 * already attached the handlers by then, so they fire while Start sets the initial values. Any
 * resolution or fullscreen edit enables and brightens the apply and clear group, and apply or
 * clear disables it again. Brightness is not staged.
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
    public class GraphicOptions : MonoBehaviour, CBComponent<PlayerPrefsSystem>
    {
        [Header("References")]
        [SerializeField]
        private Button backButton;

        [Space]

        [SerializeField]
        private TMP_Dropdown resolutionDropdown;

        [SerializeField]
        private Button resolutionButtonLeft;

        [SerializeField]
        private Button resolutionButtonRight;
        
        [SerializeField]
        private Toggle fullscreenToggle;
        
        [SerializeField]
        private Slider brightnessSlider;
        
        [Space]

        [SerializeField]
        private CanvasGroup buttonsGroup;

        [SerializeField]
        private Button applyButton;

        [SerializeField]
        private Button clearButton;

        [Header("Config")]
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float buttonGroupActiveAlpha;

        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float buttonGroupInactiveAlpha;

        /// <summary>
        /// Resolutions unique by width and height, in the same order as the dropdown options, so a
        /// dropdown index is also an index into this list.
        /// </summary>
        private List<Resolution> resolutions;

        /// <summary>
        /// Static, so all instances share one reference. A system registered before Awake is kept,
        /// because Awake only fills fields that are still null.
        /// </summary>
        private static PlayerPrefsSystem playerPrefsSystem = null;

        private static SettingsSystem settingsSystem = null;
        
        public void RegisterSystem(PlayerPrefsSystem System)
        {
            playerPrefsSystem = System;
        }

        public void RegisterSystem(SettingsSystem System)
        {
            settingsSystem = System;
        }

        private void Awake()
        {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }

            if (settingsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<SettingsSystem>());
            }
        }

        private void Start()
        {
            resolutions = new List<Resolution>();

            // Supported modes can repeat a width and height while other fields such as refresh
            // rate differ. Only the first of each size is kept, so 1920x1080 at 60 Hz and at 144
            // Hz give one option.
            List<Resolution> tResolutions = new List<Resolution>(settingsSystem.GetSupportedResolutions());

            foreach (var tRes in tResolutions)
            {
                if (!resolutions.Exists(t => tRes.width == t.width && tRes.height == t.height))
                {
                    resolutions.Add(tRes);
                }
            }

            // The live screen size may not be one of the supported modes, so it is appended last
            // so the dropdown can show it.
            Resolution tCurrentResolution = settingsSystem.GetScreenResolution();
            if (!resolutions.Exists(t => tCurrentResolution.width == t.width && tCurrentResolution.height == t.height))
            {
                resolutions.Add(tCurrentResolution);
            }

            // Labels read as "1280 x 720". AddOptions appends, so list and dropdown indices match
            // only while the dropdown starts with no options.
            List<TMP_Dropdown.OptionData> resolutionOptions = resolutions.ConvertAll(r => { return new TMP_Dropdown.OptionData(string.Format("{0} x {1}", r.width, r.height)); });
            resolutionDropdown.AddOptions(resolutionOptions);

            Resolution tResolution = settingsSystem.GetScreenResolution();
            // The current screen size was added to the list above when missing, so FindIndex
            // always yields a valid option.
            resolutionDropdown.value = resolutions.FindIndex(t => tResolution.width == t.width && tResolution.height == t.height);

            fullscreenToggle.isOn = settingsSystem.GetScreenFullScreen();

            brightnessSlider.value = settingsSystem.GetBrightness();

            // This reset must come after the widget assignments above, because setting the
            // dropdown or toggle fires their change handlers, which enable the group.
            buttonsGroup.interactable = false;
            buttonsGroup.alpha = buttonGroupInactiveAlpha;
        }

        /// <summary>
        /// Listeners are added on each enable and removed in OnDisable, so re-enabling the panel
        /// never stacks duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            // Back reverts unapplied edits the same way the clear button does.
            backButton.onClick.AddListener(onClearButtonSubmitted);
            fullscreenToggle.onValueChanged.AddListener(onFullscreenChanged);
            resolutionDropdown.onValueChanged.AddListener(onResolutionChanged);
            resolutionButtonLeft.onClick.AddListener(onResolutionButtonLeftSubmit);
            resolutionButtonRight.onClick.AddListener(onResolutionButtonRightSubmit);
            brightnessSlider.onValueChanged.AddListener(onBrightnessChanged);
            applyButton.onClick.AddListener(onApplyButtonSubmitted);
            clearButton.onClick.AddListener(onClearButtonSubmitted);
        }


        private void OnDisable()
        {
            backButton.onClick.RemoveListener(onClearButtonSubmitted);
            fullscreenToggle.onValueChanged.RemoveListener(onFullscreenChanged);
            resolutionDropdown.onValueChanged.RemoveListener(onResolutionChanged);
            resolutionButtonLeft.onClick.RemoveListener(onResolutionButtonLeftSubmit);
            resolutionButtonRight.onClick.RemoveListener(onResolutionButtonRightSubmit);
            brightnessSlider.onValueChanged.RemoveListener(onBrightnessChanged);
            applyButton.onClick.RemoveListener(onApplyButtonSubmitted);
            clearButton.onClick.RemoveListener(onClearButtonSubmitted);
        }

        private void OnDestroy()
        {
            fullscreenToggle.onValueChanged.RemoveListener(onFullscreenChanged);
            resolutionDropdown.onValueChanged.RemoveListener(onResolutionChanged);
            resolutionButtonLeft.onClick.RemoveListener(onResolutionButtonLeftSubmit);
            resolutionButtonRight.onClick.RemoveListener(onResolutionButtonRightSubmit);
            brightnessSlider.onValueChanged.RemoveListener(onBrightnessChanged);
            applyButton.onClick.RemoveListener(onApplyButtonSubmitted);
            clearButton.onClick.RemoveListener(onClearButtonSubmitted);
        }

        private void onFullscreenChanged(bool fullscreen)
        {
            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        private void onResolutionChanged(int index)
        {
            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        /// <summary>
        /// Steps to the previous option and wraps from the first to the last, so with three options
        /// 0 becomes 2. The explicit enable below also covers a single option, where the value
        /// stays 0 and the dropdown fires no change event.
        /// </summary>
        private void onResolutionButtonLeftSubmit()
        {
            int index = resolutionDropdown.value - 1;

            if (index < 0)
            {
                index = resolutionDropdown.options.Count - 1;
            }

            resolutionDropdown.value = index;

            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        /// <summary>
        /// Steps to the next option and wraps past the last back to 0, so with three options 2
        /// becomes 0.
        /// </summary>
        private void onResolutionButtonRightSubmit()
        {
            int index = resolutionDropdown.value + 1;

            if (index >= resolutionDropdown.options.Count)
            {
                index = 0;
            }

            resolutionDropdown.value = index;

            buttonsGroup.interactable = true;
            buttonsGroup.alpha = buttonGroupActiveAlpha;
        }

        /// <summary>
        /// Applied live on every slider move, and neither clear nor back reverts it.
        /// </summary>
        private void onBrightnessChanged(float brightness)
        {
            settingsSystem.ApplyBrightness(brightness);
        }

        /// <summary>
        /// Picks the resolution by dropdown index, which relies on list and options sharing order,
        /// and applies size and the toggle's fullscreen state in one call.
        /// </summary>
        private void onApplyButtonSubmitted()
        {
            buttonsGroup.interactable = false;
            buttonsGroup.alpha = buttonGroupInactiveAlpha;

            Resolution newRes = resolutions[resolutionDropdown.value];

            settingsSystem.ApplyScreenResolution(
                newRes.width,
                newRes.height,
               fullscreenToggle.isOn
            );
        }

        /// <summary>
        /// Reads the live screen state rather than cached values, so the widgets return to whatever
        /// apply last set.
        /// </summary>
        private void onClearButtonSubmitted()
        {
            buttonsGroup.interactable = false;
            buttonsGroup.alpha = buttonGroupInactiveAlpha;

            fullscreenToggle.isOn = settingsSystem.GetScreenFullScreen();

            Resolution tResolution = settingsSystem.GetScreenResolution();
            resolutionDropdown.value = resolutions.FindIndex(t => tResolution.width == t.width && tResolution.height == t.height);
        }
    }
}
