/*
 * Serializable list of bitfield entries for an achievement. Each entry holds one editor-picked
 * reference into the PlayerPrefs database, exposed read-only.
 */
using ZalveTec.Databases;
using ZalveTec.Settings;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Services
{
    [System.Serializable]
    public class AchievementBitfieldList : ReorderableList<AchievementBitfield>
    {
    }

    [System.Serializable]
    public class AchievementBitfield
    {
        [UnityEngine.SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef playerPref;

        public CBDatabaseRef PlayerPref { get { return playerPref; } }
    }
}
