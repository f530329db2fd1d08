/*
 * Decides once per run whether developer mode is unlocked. It reads a dev.ini file under Unity's
 * persistent data path and compares the file's full text to a fixed constant; later calls return
 * the cached answer.
 */
using System.IO;
using UnityEngine;

namespace ZalveTec.Larry
{
    public static class DebugExtension
    {
        private const string PRIVATE_DEV_PWD = "DEV_PASSWORD_PLACEHOLDER";
        private static bool _isDeveloper;

        private static string PATH
        {
            get { return string.Format(Application.persistentDataPath + "/dev.ini"); }
        }

        /// <summary>
        /// The initialized flag is set before the file is read. A missing file or a mismatch
        /// therefore stays false for the rest of the session, even if the file appears later.
        /// </summary>
        public static bool isDeveloper()
        {
            // Check devInit file
            if (!_isDeveloper_Initialized)
            {
                _isDeveloper_Initialized = true;
                string text = string.Empty;

                if (File.Exists(PATH))
                {
                    StreamReader reader = new StreamReader(PATH);
                    text = reader.ReadToEnd();
                    reader.Close();

                    // The comparison is exact and ordinal, so extra whitespace such as a trailing
                    // newline in the file makes it fail.
                    _isDeveloper = !string.IsNullOrEmpty(text) && string.Equals(text, PRIVATE_DEV_PWD);
                    if (_isDeveloper)
                    {
                        Debug.Log("[DEBUG] UNLOCKED DEV MODE");
                    }
                }
            }

            return _isDeveloper;
        }

        private static bool _isDeveloper_Initialized = false;
    }
}
