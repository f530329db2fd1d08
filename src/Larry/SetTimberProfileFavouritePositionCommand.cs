/*
 * Editor-menu command that sets a timber profile's favourite position to an entry from the text
 * database. It passes both references straight to TimberSystem. The system is held in a static
 * field that RegisterSystem sets. If that field is still null when the command first runs, it is
 * fetched from SystemManager and then reused by every instance.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile Favourite Position")]
    public class SetTimberProfileFavouritePositionCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// A TextDatabase entry reference, passed through unresolved; TimberSystem receives the
        /// reference, not a string.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef favouritePosition;

        /// <summary>
        /// Static, so all instances of this command use whichever TimberSystem was registered last.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfileFavouritePositionCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfileFavouritePosition(timberProfile, favouritePosition);
        }

        public override void SkipExecution() {
            // A skipped command applies the same change as an executed one.
            StartExecution();
        }        
    }
}
