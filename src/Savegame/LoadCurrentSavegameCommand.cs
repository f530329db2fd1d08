/*
 * A statement that loads the current savegame through the parameterless LoadSavegame. The
 * SavegameSystem is fetched on first run and cached statically for all instances, and skipping
 * loads just as running does.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Savegame {
	[CBStatementMenuEntry("Saving/Load Current Savegame")]
	public class LoadCurrentSavegameCommand : CBCommand, CBComponent<SavegameSystem> {
		private static SavegameSystem savegameSystem;

		public void RegisterSystem( SavegameSystem System ) {
			savegameSystem = System;
		}

		public override void ResolveReferences( IExposedPropertyTable resolver ) { }

		public override void StartExecution() {
			if ( savegameSystem == null ) {
				RegisterSystem(SystemManager.GetSystem<SavegameSystem>());
			}

			savegameSystem.LoadSavegame();
		}

		public override void SkipExecution() {
			StartExecution();
		}
	}
}
