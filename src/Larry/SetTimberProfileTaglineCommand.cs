/*
 * Editor-menu command that sets a timber profile's tagline to a text-database entry by giving both
 * references to TimberSystem. TimberSystem is cached in a static field for all instances of the
 * class. The cache is filled by RegisterSystem or, on the first execution that finds it empty, by
 * SystemManager.GetSystem.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Timber/Set Timber Profile Tagline")]
    public class SetTimberProfileTaglineCommand : CBCommand, CBComponent<TimberSystem> {

        [SerializeField, CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
        /// <summary>
        /// A TextDatabase entry reference; resolving it to displayed text happens outside this
        /// command.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef tagline;

        /// <summary>
        /// Static field, so one registration covers every instance of this command.
        /// </summary>
        private static TimberSystem timberSystem;

        //================================================================================
        // CBComponent interface
        //================================================================================

        public void RegisterSystem(TimberSystem timberSystem) {
            SetTimberProfileTaglineCommand.timberSystem = timberSystem;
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
            timberSystem.SetTimberProfileTagline(timberProfile, tagline);
        }

        public override void SkipExecution() {
            // Skipping applies the tagline too, keeping the profile consistent whether or not the
            // step was skipped.
            StartExecution();
        }        
    }
}
