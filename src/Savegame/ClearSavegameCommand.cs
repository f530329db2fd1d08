/*
 * A statement that clears the savegame slot whose number is set in the inspector. It fetches
 * SavegameSystem on first run and caches it statically for every instance. Skipping runs the same
 * clear.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Savegame {
	[CBStatementMenuEntry("Saving/Clear Savegame")]
	public class ClearSavegameCommand : CBCommand, CBComponent<SavegameSystem> {
		[SerializeField]
		private int id;

		private static SavegameSystem savegameSystem;

		public void RegisterSystem( SavegameSystem System ) {
			savegameSystem = System;
		}

		public override void ResolveReferences( IExposedPropertyTable resolver ) { }

		public override void StartExecution() {
			if ( savegameSystem == null ) {
				RegisterSystem(SystemManager.GetSystem<SavegameSystem>());
			}

			savegameSystem.ClearSavegame(id);
		}

		public override void SkipExecution() {
			StartExecution();
		}
	}
}
