/*
 * Connects the achievement system to the GOG Galaxy SDK. It asks Galaxy for the signed-in user's
 * stats and achievements, copies the results into the base class's backend states, and pushes
 * unlocks and counters back. Retrieval is asynchronous: the SDK calls a nested listener, which
 * forwards to private callbacks that fill each known achievement and then raise the base class's
 * data-retrieved signal. Each send checks sign-in first and stores right after setting the value.
 * A bitfield achievement maps onto a single Galaxy achievement that unlocks only when every bit is
 * set.
 */
using Galaxy.Api;
using UnityEngine;
using ZalveTec.Services;

namespace ZalveTec.GOG
{
    /// <summary>
    /// Created as an asset through the create menu; GogGalaxyManager holds one in a serialized
    /// field and hands it to the achievement system.
    /// </summary>
    [CreateAssetMenu(fileName = "GOG AchievementBackendHandler", menuName = "ZalveTec/Services/GOG AchievementBackendHandler")]
    public class GogAchievementBackendHandler : AAchievementBackendHandler
    {
        private RetrieveUserStatsAndAchievementsListener _retreiveUserStatsAndAchievementsListener;
        /// <summary>
        /// Creates the listener on first use and reuses it afterwards, so every request shares one
        /// listener bound to this handler's callbacks.
        /// </summary>
        private RetrieveUserStatsAndAchievementsListener retreiverUserStateAndAchievementsListener
        {
            get
            {
                if(_retreiveUserStatsAndAchievementsListener == null)
                {
                    _retreiveUserStatsAndAchievementsListener = new RetrieveUserStatsAndAchievementsListener(onAchievementsRetrievedSuccessCallback, onAchievementsRetrievedFailureCallback);
                }

                return _retreiveUserStatsAndAchievementsListener;
            }
        }

        #region Overrides
        /// <summary>
        /// Does nothing when no user is signed in, so no data arrives and the retrieved signal is
        /// not raised until a later request succeeds.
        /// </summary>
        protected override void requestData()
        {
            var user = GalaxyInstance.User();
            if(user.SignedIn())
            {
                GalaxyInstance.Stats().RequestUserStatsAndAchievements(GalaxyInstance.User().GetGalaxyID(), retreiverUserStateAndAchievementsListener);
            }
        }

        /// <summary>
        /// StoreStatsAndAchievements follows the set call so the change is committed at once;
        /// Galaxy errors are caught and logged rather than rethrown.
        /// </summary>
        protected override void sendUnlockedState(string key, AchievementBackendState currentState)
        {
            try
            {
                var user = GalaxyInstance.User();
                if (user.SignedIn())
                {
                    GalaxyInstance.Stats().SetAchievement(key);
                    GalaxyInstance.Stats().StoreStatsAndAchievements();

                    Debug.Log(string.Format("[GOG] Sending unlocked achievement... [Achievement: {0}]", key));
                }
                else
                {
                    Debug.Log(string.Format("[GOG] Couldn't send achievement... User is not logged in... [Achievement: {0}]", key));
                }
            }
            catch (GalaxyInstance.Error e)
            {
                Debug.LogError(string.Format("[GOG] Couldn't send achievement [Achievement: {0}, Error: {1}]", key, e));
            }
        }

        /// <summary>
        /// Forwards an unlock only when every character is '1': "111" unlocks, while "101" sends
        /// nothing, so partial progress is never reported. An empty bitfield passes the loop and
        /// also unlocks.
        /// </summary>
        protected override void sendBitfieldState(string key, string bitfield, AchievementBackendState currentState)
        {
            bool completed = true;
            for (int i = 0; i < bitfield.Length; ++i)
            {
                if (bitfield[i] != '1')
                {
                    completed = false;
                    break;
                }
            }

            // Once completly filled, we can send the achievement unlocked
            if (completed)
            {
                sendUnlockedState(key, currentState);
            }
        }

        /// <summary>
        /// Writes the count as an integer stat and stores it at once; a signed-out user or a Galaxy
        /// error is only logged.
        /// </summary>
        protected override void sendCountState(string key, int count, AchievementBackendState currentState)
        {
            try
            {
                var user = GalaxyInstance.User();
                if (user.SignedIn())
                {
                    GalaxyInstance.Stats().SetStatInt(key, count);
                    GalaxyInstance.Stats().StoreStatsAndAchievements();

                    Debug.Log(string.Format("[GOG] Sending stat... [Stat: {0}, Count: {1}]", key, count));
                }
                else
                {
                    Debug.Log(string.Format("[GOG] Couldn't send stat... User is not logged in... [Stat: {0}, Count: {1}]", key, count));
                }
            }
            catch(GalaxyInstance.Error e)
            {
                Debug.LogError(string.Format("[GOG] Couldn't send stat [Achievement: {0}, Error: {1}]", key, e));
            }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Runs after Galaxy has delivered the user's data. For each database entry that has both a
        /// backend ID and a backend state, it reads the Galaxy value matching the entry's
        /// achievement type into that state. Entries lacking either are skipped.
        /// </summary>
        private void onAchievementsRetrievedSuccessCallback()
        {
            // Receives the unlock time that GetAchievement writes out.
            uint currTime = 0u;

            foreach(var current in achievementsDB)
            {
                string backendKey;
                if(getBackendID(current.EntryKey.KeyID, out backendKey))
                {
                    AchievementBackendState state;
                    if (getAchievementState(backendKey, out state))
                    {
                        AchievementCondition condition = current.GetCondition();

                        switch (condition.AchievementType)
                        {
                            case AchievementTypeEnum.Count:
                                state.CountValue = GalaxyInstance.Stats().GetStatInt(backendKey);
                                break;

                            case AchievementTypeEnum.Simple:
                                GalaxyInstance.Stats().GetAchievement(backendKey, ref state.UnlockedValue, ref currTime);
                                break;

                            case AchievementTypeEnum.Bitfield:

                                bool unlocked = false;
                                // Galaxy reports only locked or unlocked, so every bit gets the
                                // same value: an unlocked achievement with 4 bitfields becomes
                                // "1111", a locked one "0000".
                                GalaxyInstance.Stats().GetAchievement(backendKey, ref unlocked, ref currTime);

                                char bitVal = unlocked ? '1' : '0';
                                state.BitfieldValue = new string(bitVal, condition.Bitfields.Count);

                                break;
                        }

                        Debug.Log(string.Format("[GOG] Received achievement ({0}) data from gog [Unlocked: {1}, Count: {2}, Bitfield: {3}]", current.EntryKey.KeyName, state.UnlockedValue, state.CountValue, state.BitfieldValue));
                    }
                }
            }

            // Since this is an async operation, we need to send a signal when it's complete...
            throwBackendDataRetreivedCallback();
        }

        /// <summary>
        /// Only logs; the data-retrieved signal is not raised on failure.
        /// </summary>
        private void onAchievementsRetrievedFailureCallback(IUserStatsAndAchievementsRetrieveListener.FailureReason failureReason)
        {
            Debug.LogWarning(string.Format("[GOG] Couldn't retreive user stats and achievements [FailureReason: {0}]", failureReason));
        }
        #endregion

        #region Nested
        /// <summary>
        /// Adapts the SDK's listener base class to two delegates; each override calls its delegate
        /// only when one was supplied.
        /// </summary>
        class RetrieveUserStatsAndAchievementsListener : IUserStatsAndAchievementsRetrieveListener
        {
            public delegate void SuccessCallback();
            public delegate void FailureCallback(IUserStatsAndAchievementsRetrieveListener.FailureReason failureReason);

            private SuccessCallback successCallback;
            private FailureCallback failureCallback;

            public RetrieveUserStatsAndAchievementsListener(SuccessCallback onSuccess, FailureCallback onFailure)
            {
                successCallback = onSuccess;
                failureCallback = onFailure;
            }

            public override void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID)
            {
                if(successCallback != null)
                {
                    successCallback();
                }
            }

            public override void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason)
            {
                if (failureCallback != null)
                {
                    failureCallback(failureReason);
                }
            }
        }
        #endregion
    }
}
