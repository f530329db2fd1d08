/*
 * One achievement's data as a database entry: paired locked and unlocked text references, icons
 * and prefabs, a secret flag, the PlayerPrefs reference that records the unlock, and a condition
 * describing when it unlocks. All fields are set in the editor and read through plain getters.
 * AchievementUIController reads the text, icons and unlock pref to choose which set to show.
 */
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Settings;
using UnityEngine;

namespace ZalveTec.Services
{
    public class AchievementsDatabaseEntry : DatabaseEntry
    {
        /// <summary>
        /// Text fields are references into TextDatabase. They are handed to LocalisedUIText as keys
        /// and not resolved here.
        /// </summary>
        [SerializeField]
        [CBDatabaseRefType(typeof(TextDatabase))]
        private CBDatabaseRef lockedTitle;

        [SerializeField]
        [CBDatabaseRefType(typeof(TextDatabase))]
        private CBDatabaseRef unlockedTitle;

        [SerializeField]
        [CBDatabaseRefType(typeof(TextDatabase))]
        private CBDatabaseRef lockedDescription;

        [SerializeField]
        [CBDatabaseRefType(typeof(TextDatabase))]
        private CBDatabaseRef unlockedDescription;

        /// <summary>
        /// Read as a bool by the UI controller. True means the unlocked title, description and icon
        /// are shown.
        /// </summary>
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef unlockedPref;

        [SerializeField]
        private bool isSecret;

        [SerializeField]
        private Sprite lockedIcon;

        [SerializeField]
        private Sprite unlockedIcon;

        [SerializeField]
        private GameObject lockedPrefab;

        [SerializeField]
        private GameObject unlockedPrefab;

        // Please unlock me when this happens...
        [SerializeField]
        private AchievementCondition condition;

        public CBDatabaseRef GetLockedTitle() {
            return lockedTitle;
        }

        public CBDatabaseRef GetUnlockedTitle() {
            return unlockedTitle;
        }

        public CBDatabaseRef GetLockedDescription() {
            return lockedDescription;
        }

        public CBDatabaseRef GetUnlockedDescription() {
            return unlockedDescription;
        }

        public CBDatabaseRef GetUnlockedPref() {
            return unlockedPref;
        }

        public bool GetIsSecret() {
            return isSecret;
        }

        public Sprite GetLockedIcon() {
            return lockedIcon;
        }

        public Sprite GetUnlockedIcon() {
            return unlockedIcon;
        }

        /// <summary>
        /// The prefabs and the secret flag are only exposed here. Nothing shown reads them.
        /// </summary>
        public GameObject GetLockedPrefab() {
            return lockedPrefab;
        }

        public GameObject GetUnlockedPrefab() {
            return unlockedPrefab;
        }

        public AchievementCondition GetCondition() {
            return condition;
        }


    }
}
