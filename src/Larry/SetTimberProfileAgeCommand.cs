/*
 * Editor-menu command that sets a timber profile's age by handing the profile reference and a
 * text-database reference to TimberSystem. TimberSystem is kept in a static field. RegisterSystem
 * fills it, or SystemManager.GetSystem does on the first run where it is still null, so later runs
 * skip the lookup.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile Age")]
    public class SetTimberProfileAgeCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// The age is given as a TextDatabase entry reference, not as a number.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef age;

        /// <summary>
        /// Shared across all instances of this command, so a registration made through one is seen
        /// by all.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfileAgeCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfileAge(timberProfile, age);
        }

        public override void SkipExecution() {
            // Skipping still writes the age, so the profile ends up as a full run would leave it.
            StartExecution();
        }        
    }
}
