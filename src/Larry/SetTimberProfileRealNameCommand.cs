/*
 * Editor-menu command that sets a timber profile's real name to a text-database entry by
 * forwarding both references to TimberSystem. The TimberSystem it calls is stored statically for
 * the whole class. The field is assigned by RegisterSystem, or looked up through SystemManager the
 * first time the command runs while it is null.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile Real Name")]
    public class SetTimberProfileRealNameCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// The real name is a TextDatabase reference, not literal text.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef realName;

        /// <summary>
        /// Shared across instances, so a lookup done by one instance spares the rest from doing it
        /// again.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfileRealNameCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfileRealName(timberProfile, realName);
        }

        public override void SkipExecution() {
            // A skipped command still writes the real name, leaving the profile as if it had run.
            StartExecution();
        }        
    }
}
