/*
 * Editor-menu command that adds a fixed amount to a timber profile's score when it runs. It reads
 * the current score from TimberSystem and writes back the sum. TimberSystem is held in a static
 * field, set by RegisterSystem or fetched from SystemManager on the first run that finds it null.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Increase Timber Score")]
    public class IncreaseTimberScoreCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        [SerializeField] private int amount;

        /// <summary>
        /// Static, so every instance of this command shares one TimberSystem, and a RegisterSystem
        /// call on any instance replaces it for all of them.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            IncreaseTimberScoreCommand.timberSystem = timberSystem;
        }

        //================================================================================
        // CBCommand interface
        //================================================================================

        public override void ResolveReferences(IExposedPropertyTable resolver) { }

        public override void StartExecution() {
            //  Based on direct CBSystem access being a bit dodge and json-y featuring yarn.Library not being accessible...

            if (timberSystem == null) {
                RegisterSystem(SystemManager.GetSystem<TimberSystem>());
            }
            // Read, then write: with a stored score of 3 and an amount of -1, the profile is set
            // to 2, so a negative amount lowers the score.
            int score = timberSystem.GetProfileScore(timberProfile) + amount;
            timberSystem.SetProfileScore(timberProfile, score);
        }

        public override void SkipExecution() {
            // Skipping applies the increase as well, so each skip adds amount once more.
            StartExecution();
        }        
    }
}
