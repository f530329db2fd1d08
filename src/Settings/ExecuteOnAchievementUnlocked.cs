/*
 * Component that starts a configured action whenever the AchievementSystem raises its unlocked
 * event. Both systems sit in static fields shared by every instance and are fetched in Awake if
 * still null. The handler subscribes in OnEnable and unsubscribes in OnDisable and OnDestroy.
 */
using UnityEngine;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Services;
using ZalveTec.Actions;

namespace ZalveTec.Settings
{
    // Execute Action; When one of the achievement criterias is met.

    public class ExecuteOnAchievementUnlocked : MonoBehaviour, CBComponent<AchievementSystem>, CBComponent<ActionSystem>
    {
        [SerializeField]
        private CBBaseAction action;

        private static AchievementSystem achievementSystem;
        private static ActionSystem actionSystem;

        public void RegisterSystem(AchievementSystem System) {
            achievementSystem = System;
        }

        public void RegisterSystem(ActionSystem System) {
            actionSystem = System;
        }

        /// <summary>
        /// Awake runs before OnEnable, so the system is set before the subscription below.
        /// </summary>
        private void Awake() {
            if (achievementSystem == null) {
                RegisterSystem(SystemManager.GetSystem<AchievementSystem>());
            }

            if (actionSystem == null) {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }
        }

        private void OnEnable() {
            achievementSystem.AchievementUnlockedEvent += onAchievementUnlockedEvent;
        }

        private void OnDisable() {
            achievementSystem.AchievementUnlockedEvent -= onAchievementUnlockedEvent;
        }

        private void OnDestroy() {
            achievementSystem.AchievementUnlockedEvent -= onAchievementUnlockedEvent;
        }

        /// <summary>
        /// The unlocked pref is ignored, so every achievement unlock starts the same action.
        /// </summary>
        public void onAchievementUnlockedEvent(CBDatabaseRef playerPrefRef) {
            actionSystem.StartAction(action);
        }
    }
}
