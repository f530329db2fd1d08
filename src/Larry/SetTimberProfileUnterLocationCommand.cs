/*
 * Editor-menu command that sets the Unter location of a timber profile, passing the profile
 * reference and an UnterLocationsDatabase reference to TimberSystem. The system reference is
 * static and shared by all instances. It is set by RegisterSystem or fetched once from
 * SystemManager when a run finds it null.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile Unter Location")]
    public class SetTimberProfileUnterLocationCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// Refers to the UnterLocationsDatabase rather than to the text database used by most other
        /// profile commands.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(UnterLocationsDatabase))] private CBDatabaseRef unterLocation;

        /// <summary>
        /// Shared by every instance of this class; the most recent registration is the one all of
        /// them use.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfileUnterLocationCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfileUnterLocation(timberProfile, unterLocation);
        }

        public override void SkipExecution() {
            // A skipped command still sets the location.
            StartExecution();
        }        
    }
}
