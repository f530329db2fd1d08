/*
 * A developer-only IMGUI panel, toggled with F11. It offers a brightness slider, a fullscreen
 * toggle, a list of supported resolutions with an Apply button, and labels for the window and
 * desktop resolutions. Every value is read and written through a static SettingsSystem that Awake
 * fetches if none was registered. Start preselects the supported resolution that matches the
 * current window size.
 */
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class SettingsSystemSettingsDebugView : MonoBehaviour, CBComponent<SettingsSystem>
	{
        [Header("RunTime Data")]
        [ReadOnly, SerializeField]
        private bool selectedFullScreen;
        [ReadOnly, SerializeField]
        private int selectedResolution;
        

        private Vector2 _resolutionScrollView = Vector2.zero;

        /// <summary>
        /// Static, so all instances share one system.
        /// </summary>
        private static SettingsSystem settingsSystem;

        public void RegisterSystem(SettingsSystem System)
        {
            settingsSystem = System;
        }

        private void Awake()
        {
            if (settingsSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<SettingsSystem>());
            }
        }

        // Use this for initialization
        void Start()
        {
            var tResolution = settingsSystem.GetScreenResolution();
            var tResolutions = settingsSystem.GetSupportedResolutions();
            // Matches on width and height only, so when several refresh rates share a size the
            // first entry wins. If no entry matches, the result is -1 and Apply does nothing until
            // a row is picked.
            this.selectedResolution = new System.Collections.Generic.List<Resolution>(tResolutions).FindIndex((t) =>
            {
                return tResolution.width == t.width && tResolution.height == t.height;
            });
            this.selectedFullScreen = Screen.fullScreen;
        }

        private bool _displayGUI;

        void LateUpdate()
        {
            // F11 is read only for developers; for other users the panel never opens.
            if (DebugExtension.isDeveloper())
            {
                if (UnityEngine.Input.GetKeyDown(KeyCode.F11))
                {
                    this._displayGUI = !this._displayGUI;
                }
            }
        }

        void OnGUI()
        {
            if (this._displayGUI)
            {
                // A 300x300 area placed 20 pixels from the left, with its bottom 20 pixels above
                // the screen's bottom edge (height - 320 + 300).
                GUILayout.BeginArea(new Rect(20, Screen.height - 320, 300, 300));

                // Settings Setup
                GUILayout.BeginHorizontal();
                GUILayout.Label(new GUIContent("Brightness"), GUILayout.Width(150));
                // The slider starts from the applied brightness, and the result is applied again on
                // every GUI pass.
                var brightness = GUILayout.HorizontalSlider(settingsSystem.GetBrightness(), -1f, 1f);
                settingsSystem.ApplyBrightness(brightness);
                GUILayout.EndHorizontal();

                GUILayout.FlexibleSpace();

                GUILayout.BeginHorizontal();
                GUILayout.Label(new GUIContent("Fullscreen"), GUILayout.Width(150));
                // The toggle only changes the local flag; it takes effect together with the
                // resolution on Apply.
                selectedFullScreen = GUILayout.Toggle(selectedFullScreen, GUIContent.none);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                this._resolutionScrollView = GUILayout.BeginScrollView(this._resolutionScrollView);
                // The list is rebuilt on every GUI pass, and selectedResolution indexes into this
                // order.
                var tResolutions = new System.Collections.Generic.List<Resolution>(settingsSystem.GetSupportedResolutions());
                var tResolutionStrings = tResolutions.ConvertAll((r) =>
                {
                    return string.Format("{0}x{1} [{2}Hz]", r.width, r.height, r.refreshRate);
                });
                selectedResolution = GUILayout.SelectionGrid(selectedResolution, tResolutionStrings.ToArray(), 1);
                GUILayout.EndScrollView();
                GUILayout.EndHorizontal();

                if (GUILayout.Button("Apply"))
                {
                    var tSupportedResolutions = settingsSystem.GetSupportedResolutions();
                    // The bounds check covers the -1 from Start as well as a supported list that
                    // has changed length.
                    if (selectedResolution >= 0 && selectedResolution < tSupportedResolutions.Length)
                    {
                        var tSelectedResolution = tSupportedResolutions[selectedResolution];
                        settingsSystem.ApplyScreenResolution(tSelectedResolution.width, tSelectedResolution.height, this.selectedFullScreen);
                    }
                }


                GUILayout.FlexibleSpace();
                var tScreenResolution = settingsSystem.GetScreenResolution();
                GUILayout.Label(string.Format("Screen Resolution: {0}x{1}", tScreenResolution.width, tScreenResolution.height));
                var tResolution = settingsSystem.GetResolution();
                GUILayout.Label(string.Format("Desktop Resolution: {0}x{1}", tResolution.width, tResolution.height));

                GUILayout.EndArea();
            }
        }
    } 
}
