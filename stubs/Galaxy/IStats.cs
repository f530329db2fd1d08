// Stand-in for the GOG Galaxy stats interface (real: stats and achievements kept in memory for the
// program's run, every stat 0 and every achievement locked at first; a request is answered with success
// on the next GalaxyInstance.ProcessData; a call while no user is signed in throws).
using System;
using System.Collections.Generic;

namespace Galaxy.Api
{
    public class IStats
    {
        private readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private readonly Dictionary<string, uint> unlockTimes = new Dictionary<string, uint>();

        internal IStats()
        {
        }

        public void RequestUserStatsAndAchievements(GalaxyID userID, IUserStatsAndAchievementsRetrieveListener listener)
        {
            checkSignedIn();
            GalaxyInstance.Post(() =>
            {
                if (listener != null)
                {
                    listener.OnUserStatsAndAchievementsRetrieveSuccess(userID);
                }
            });
        }

        public void GetAchievement(string name, ref bool unlocked, ref uint unlockTime)
        {
            checkSignedIn();
            uint time;
            unlocked = unlockTimes.TryGetValue(checkName(name), out time);
            unlockTime = unlocked ? time : 0u;
        }

        public void SetAchievement(string name)
        {
            checkSignedIn();
            if (!unlockTimes.ContainsKey(checkName(name)))
            {
                unlockTimes[name] = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
        }

        public int GetStatInt(string name)
        {
            checkSignedIn();
            int value;
            stats.TryGetValue(checkName(name), out value);
            return value;
        }

        public void SetStatInt(string name, int value)
        {
            checkSignedIn();
            stats[checkName(name)] = value;
        }

        /// <summary>The values are already kept; nothing else is sent.</summary>
        public void StoreStatsAndAchievements()
        {
            checkSignedIn();
        }

        private static string checkName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new GalaxyInstance.Error("The name must not be empty");
            }
            return name;
        }

        private static void checkSignedIn()
        {
            if (!GalaxyInstance.User().SignedIn())
            {
                throw new GalaxyInstance.Error("The user is not signed in");
            }
        }
    }
}
