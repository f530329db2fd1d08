/*
 * Editor-menu command that assigns a picture to a timber profile by passing a
 * TimberProfilePicsDatabase reference, together with the profile reference, to TimberSystem. The
 * system sits in a static field shared by all instances. It is set by RegisterSystem or, if still
 * null on the first run, fetched from SystemManager and kept for later runs.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile Picture")]
    public class SetTimberProfilePicCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// Unlike the text-based profile commands, this refers to the TimberProfilePicsDatabase,
        /// not to the text database.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TimberProfilePicsDatabase))] private CBDatabaseRef profilePicture;

        /// <summary>
        /// One static reference serves every instance of this command.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfilePicCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfilePicture(timberProfile, profilePicture);
        }

        public override void SkipExecution() {
            // Skipping sets the picture just as executing does.
            StartExecution();
        }        
    }
}
