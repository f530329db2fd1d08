/*
 * Draws the build version, the build ID, or both as a label near the bottom-left of the screen,
 * also in edit mode. The text is taken once from the version asset, chosen by the serialized
 * display type.
 */
using UnityEngine;

namespace ZalveTec.BuildAutomation
{
    [ExecuteInEditMode]
    public class VersionNumber : MonoBehaviour
    {
        enum VersionNumberDisplayEnum : int
        {
            Version,
            ID,
            VersionAndID,
        }

        [SerializeField]
        private VersionNumberDisplayEnum displayType;

        private GUIContent versionContent;

        /// <summary>
        /// The label text is fixed here; later changes to the asset or to displayType are not shown
        /// until Start runs again.
        /// </summary>
        private void Start() {
            versionContent = GUIContent.none;

            var buildVersionAsset = CBBuildVersion.GetAsset();
            if(buildVersionAsset != null) {
                switch(displayType) {
                    case VersionNumberDisplayEnum.Version:
                        versionContent = new GUIContent(buildVersionAsset.GetVersion());
                        break;
                    case VersionNumberDisplayEnum.ID:
                        versionContent = new GUIContent(buildVersionAsset.GetID());
                        break;
                    case VersionNumberDisplayEnum.VersionAndID:
                        versionContent = new GUIContent(buildVersionAsset.GetVersionAndID());
                        break;
                }
            }
        }

        private void OnGUI() {
            // The rect sits 20 pixels from the left and 40 above the bottom, so on a
            // 1080-pixel-high screen it starts at y 1040 and is 20 high.
            GUI.Label(new Rect(20, (Screen.height - 40), (Screen.width - 20), 20), versionContent);
        }
    }
}
