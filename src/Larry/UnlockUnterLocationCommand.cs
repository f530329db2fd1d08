/*
 * Statement command that unlocks the Unter location chosen in unterLocation through UnterSystem.
 * It looks the system up through SystemManager on first use and shares it across all instances.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;


namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Unter/Unlock Unter Location")]
    public class UnlockUnterLocationCommand : CBCommand, CBComponent<UnterSystem>
    {
		[SerializeField]
		[CBDatabaseRefType(typeof(UnterLocationsDatabase))]
		private CBDatabaseRef unterLocation;

        /// <summary>
        /// Static, so a RegisterSystem call on one instance serves them all.
        /// </summary>
        private static UnterSystem unterSystem;
        public void RegisterSystem(UnterSystem unterSystem)
        {
            UnlockUnterLocationCommand.unterSystem = unterSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

		public override void StartExecution()
		{
			if (unterSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<UnterSystem>());
			}

			unterSystem.UnlockLocation(unterLocation);
		}

        /// <summary>
        /// Skipping still performs the unlock, so skipped sequences leave the same state.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
	}
}
