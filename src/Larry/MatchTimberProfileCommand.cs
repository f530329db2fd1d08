/*
 * Editor-menu command that asks TimberSystem to match the chosen timber profile, passing only the
 * profile reference. The system reference is a static field shared by all instances. It is
 * registered directly or looked up through SystemManager on the first run that finds it null;
 * later runs reuse it.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Match Timber Profile")]
    public class MatchTimberProfileCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;

        /// <summary>
        /// One RegisterSystem call on any instance serves every instance of this class.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            MatchTimberProfileCommand.timberSystem = timberSystem;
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
            // The profile reference is forwarded as is; this command adds no logic of its own.
            timberSystem.MatchTimberProfile(timberProfile);
        }

        public override void SkipExecution() {
            // A skipped command still performs the match.
            StartExecution();
        }        
    }
}
