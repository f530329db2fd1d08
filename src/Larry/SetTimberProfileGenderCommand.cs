/*
 * Editor-menu command that sets a timber profile's gender to a text-database entry by forwarding
 * both references to TimberSystem. The TimberSystem is a static field shared by all instances of
 * the class. It is filled through RegisterSystem or, on the first execution that finds it null, by
 * asking SystemManager for it.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile Gender")]
    public class SetTimberProfileGenderCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// Handed to TimberSystem as a TextDatabase reference rather than as resolved text.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef gender;

        /// <summary>
        /// One field for the whole class: registering through any instance updates the system every
        /// instance calls.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfileGenderCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfileGender(timberProfile, gender);
        }

        public override void SkipExecution() {
            // Skipping performs the same write, so the profile state matches a normal run.
            StartExecution();
        }        
    }
}
