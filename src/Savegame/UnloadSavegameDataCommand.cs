/*
 * A statement that calls SavegameSystem.UnloadSavegameData, and skipping does the same. When no
 * system is cached yet, it first passes itself to SystemManager.RegisterSystem, unlike the sibling
 * commands, which call GetSystem.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Savegame {
	[CBStatementMenuEntry("Saving/Unload Savegame Data")]
	public class UnloadSavegameDataCommand : CBCommand, CBComponent<SavegameSystem> {
		private static SavegameSystem savegameSystem;

		public void RegisterSystem( SavegameSystem System ) {
			savegameSystem = System;
		}

		public override void ResolveReferences( IExposedPropertyTable resolver ) { }

		public override void StartExecution() {
			if ( savegameSystem == null ) {
				SystemManager.RegisterSystem<SavegameSystem>(this);
			}

			savegameSystem.UnloadSavegameData();
		}

		public override void SkipExecution() {
			StartExecution();
		}
	}
}
