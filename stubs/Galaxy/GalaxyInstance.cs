// Stand-in for the GOG Galaxy GalaxyInstance (plain: no service is reached; Init always succeeds, sign-in
// and stats requests are answered with success on the next ProcessData, stats are kept in memory).
using System;
using System.Collections.Generic;

namespace Galaxy.Api
{
    public static class GalaxyInstance
    {
        /// <summary>The error that every Galaxy call throws when it cannot be made.</summary>
        public class Error : Exception
        {
            public Error(string message) : base(message)
            {
            }
        }

        private static readonly List<Action> pending = new List<Action>();
        private static IUser user;
        private static IStats stats;

        internal static bool initialized;

        public static void Init(InitParams initParams)
        {
            if (initParams == null)
            {
                throw new Error("InitParams must not be null");
            }
            if (user == null)
            {
                user = new IUser();
                stats = new IStats();
            }
            initialized = true;
        }

        /// <summary>Stand-in only, for tests: no session, user or stats, as a new run of the program.</summary>
        public static void Reset()
        {
            pending.Clear();
            user = null;
            stats = null;
            initialized = false;
        }

        /// <summary>Ends the session: the user is signed out and unanswered calls are dropped; the stats stay.</summary>
        public static void Shutdown(bool unloadModule)
        {
            initialized = false;
            pending.Clear();
            if (user != null)
            {
                user.signedIn = false;
            }
        }

        /// <summary>Answers the calls made before this one; calls made by the listeners are answered next time.</summary>
        public static void ProcessData()
        {
            checkInitialized();
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action answer in due)
            {
                answer();
            }
        }

        public static IUser User()
        {
            checkInitialized();
            return user;
        }

        public static IStats Stats()
        {
            checkInitialized();
            return stats;
        }

        internal static void Post(Action answer)
        {
            pending.Add(answer);
        }

        private static void checkInitialized()
        {
            if (!initialized)
            {
                throw new Error("Galaxy is not initialized");
            }
        }
    }

    public class InitParams
    {
        public InitParams(string clientID, string clientSecret)
        {
            this.clientID = clientID;
            this.clientSecret = clientSecret;
        }

        public string clientID { get; private set; }
        public string clientSecret { get; private set; }
    }
}
