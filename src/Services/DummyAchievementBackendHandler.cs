/*
 * Achievement backend handler that contacts no service. Requesting data immediately fires the
 * data-retrieved callback, and each send of unlocked, count or bitfield state only logs the key
 * and value to the Unity console. It can be created as an asset from the ZalveTec/Achievements
 * menu.
 */
using UnityEngine;

namespace ZalveTec.Services
{
    [CreateAssetMenu(fileName = "DummyAchievementBackend", menuName = "ZalveTec/Achievements/DummyAchievementBackend")]
    public class DummyAchievementBackendHandler : AAchievementBackendHandler
    {
        public DummyAchievementBackendHandler() {
            
        }

        protected override void requestData() {
            // Completes synchronously, so anything waiting on the retrieval callback continues
            // within this same call.
            throwBackendDataRetreivedCallback();
        }

        protected override void sendUnlockedState(string key, AchievementBackendState currentState) {
            Debug.LogFormat("Send Unlocked State [Achievement: {0}]", key);
        }

        protected override void sendCountState(string key, int count, AchievementBackendState currentState) {
            Debug.LogFormat("Send Count State [Achievement: {0}, Count: {1}]", key, count);
        }

        protected override void sendBitfieldState(string key, string bitfield, AchievementBackendState currentState) {
            Debug.LogFormat("Send Bitfield State [Achievement: {0}, Bitfield: {1}]", key, bitfield);
        }
    }
}
