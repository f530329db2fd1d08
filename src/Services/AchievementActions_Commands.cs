/*
 * Two menu commands that forward to the shared AchievementSystem: one calls UpdateClientState, the
 * other UpdateBackendState. Each class keeps the system in a static field that all its instances
 * share, and fills it on first use. Skipping either command runs it in full, so the update still
 * happens.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Services
{
    [CBStatementMenuEntry("Services/Synch Achievements")]
    public class SynchAchievementsCommand : CBCommand, CBComponent<AchievementSystem>
    {
        /// <summary>
        /// Static, so one registration serves every instance of this command.
        /// </summary>
        static AchievementSystem achievementSystem;

        public override void ResolveReferences(IExposedPropertyTable resolver) {
            // Do nothing
        }

        public override void StartExecution() {
            if (achievementSystem == null) {
                // Unlike the backend command, this hands the command itself to SystemManager
                // rather than fetching the system. The line below then reads the static field
                // directly.
                SystemManager.RegisterSystem<AchievementSystem>(this);
            }

            achievementSystem.UpdateClientState();
        }

        public override void SkipExecution() {
            StartExecution();
        }

        public void RegisterSystem(AchievementSystem System) {
            SynchAchievementsCommand.achievementSystem = System;
        }
    }

    [CBStatementMenuEntry("Services/Update Backend Achievements")]
    public class UpdateBackendAchievementsCommand : CBCommand, CBComponent<AchievementSystem>
    {
        static AchievementSystem achievementSystem;

        public override void ResolveReferences(IExposedPropertyTable resolver) {
            // Do nothing
        }

        public override void StartExecution() {
            if (achievementSystem == null) {
                // Fetches the system once and caches it through RegisterSystem. Later executions
                // reuse the cached system.
                RegisterSystem(SystemManager.GetSystem<AchievementSystem>());
            }

            achievementSystem.UpdateBackendState();
        }

        public override void SkipExecution() {
            StartExecution();
        }

        public void RegisterSystem(AchievementSystem System) {
            UpdateBackendAchievementsCommand.achievementSystem = System;
        }
    }
}
