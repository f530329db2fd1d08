// Stand-in for the Steamworks SteamUserStats (real: stats and achievements kept in memory for the
// program's run; every stat starts at 0 and every achievement locked; requests and stores are answered
// through Callback<T> on the next frame).
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();

        /// <summary>Stand-in only, for tests: forgets the stats, achievements and created callbacks, as a new run of the program.</summary>
        public static void Reset()
        {
            stats.Clear();
            achievements.Clear();
            Callback<UserStatsReceived_t>.Clear();
            Callback<UserStatsStored_t>.Clear();
        }

        public static bool RequestCurrentStats()
        {
            Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool StoreStats()
        {
            Callback<UserStatsStored_t>.Post(new UserStatsStored_t { m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            if (pchName == null)
            {
                pData = 0;
                return false;
            }
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (pchName == null)
            {
                return false;
            }
            stats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            if (pchName == null)
            {
                pbAchieved = false;
                return false;
            }
            achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (pchName == null)
            {
                return false;
            }
            achievements[pchName] = true;
            return true;
        }
    }
}
