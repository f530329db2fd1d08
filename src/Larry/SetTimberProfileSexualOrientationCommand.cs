/*
 * Editor-menu command that sets a timber profile's sexual orientation to an entry from the text
 * database. It forwards both references to TimberSystem. The system is held in a static field
 * shared by every instance. RegisterSystem sets that field; otherwise the first run that finds it
 * null gets the system from SystemManager, and later runs reuse it.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile SexualOrientation")]
    public class SetTimberProfileSexualOrientationCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// Passed to TimberSystem as a TextDatabase reference, unresolved.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef sexualOrientation;

        /// <summary>
        /// Static, so every instance calls the same TimberSystem, and re-registering through any
        /// instance swaps it for all.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfileSexualOrientationCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfileSexualOrientation(timberProfile, sexualOrientation);
        }

        public override void SkipExecution() {
            // Skipping writes the value as well, so the profile state is the same either way.
            StartExecution();
        }        
    }
}
