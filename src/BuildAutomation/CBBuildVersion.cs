/*
 * Loads a version asset from Resources and formats its version string and build ID as text.
 */
using UnityEngine;

namespace ZalveTec.BuildAutomation
{
    public class CBBuildVersion : ScriptableObject
    {
        private const string RESOURCES_LOCATION = "Version";
        private const string ASSET_PATH = "Assets/Resources";
        private const string ASSET_FILE = "Version.asset";
        private static string ASSET_LOCATION { get { return string.Format("{0}/{1}", ASSET_PATH, ASSET_FILE); } }

        [Header("Version")]
        public string Version = string.Empty;
        public string ID = string.Empty;

        /// <summary>
        /// Looks up a resource named Version in any Resources folder; when none exists it returns a
        /// new in-memory instance with empty fields, so callers get an object rather than null.
        /// </summary>
        public static CBBuildVersion GetAsset() {
            var loadedAsset = Resources.Load<CBBuildVersion>(RESOURCES_LOCATION);
            if (loadedAsset == null) {
                loadedAsset = ScriptableObject.CreateInstance<CBBuildVersion>();
            }

            return loadedAsset;
        }

        public string GetVersion() {
            return Version;
        }

        public string GetID() {
            return ID;
        }

        /// <summary>
        /// For example, Version "1.2" and ID "45" give "1.2 build 45".
        /// </summary>
        public string GetVersionAndID() {
            return string.Format("{0} build {1}", Version, ID);
        }
    }
}
