/*
 * Editor-menu command that sets a timber profile's job to a text-database entry. Both references
 * go unchanged to TimberSystem. The system comes from a static field that RegisterSystem assigns.
 * When the field is null at execution time, SystemManager.GetSystem supplies it once, and all
 * instances reuse it after that.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile Job")]
    public class SetTimberProfileJobCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// A TextDatabase entry reference; text lookup is left to TimberSystem.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef job;

        /// <summary>
        /// Static and shared by every instance, so the last RegisterSystem call wins for the whole
        /// class.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfileJobCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfileJob(timberProfile, job);
        }

        public override void SkipExecution() {
            // A skipped command still sets the job.
            StartExecution();
        }        
    }
}
