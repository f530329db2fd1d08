/*
 * Serializable, read-only description of when an achievement unlocks. It holds a type, a
 * PlayerPrefs condition reference, a PlayerPrefs counter with an integer target, and a list of
 * PlayerPrefs bitfields.
 */
using ZalveTec.Databases;
using ZalveTec.Settings;
using ZalveTec.Utils;

namespace ZalveTec.Services
{
    [System.Serializable]
    public class AchievementCondition
    {
        [UnityEngine.SerializeField]
        private AchievementTypeEnum achievementType;

        [UnityEngine.SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef condition;

        [UnityEngine.SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef counter;

        [UnityEngine.SerializeField]
        private int target;

        /// <summary>
        /// The inspector list cannot be resized or reordered, and each row is titled by the entry's
        /// playerPref field.
        /// </summary>
        [UnityEngine.SerializeField]
        [ReorderableList(sortable: false, fixedSize: true, entryTitleMemberName: "playerPref")]
        private AchievementBitfieldList bitfields;

        public AchievementTypeEnum AchievementType { get { return achievementType; } }
        public CBDatabaseRef Condition { get { return condition; } }
        public CBDatabaseRef Counter { get { return counter; } }
        public int Target { get { return target; } }
        public AchievementBitfieldList Bitfields { get { return bitfields; } }
    }
}
