/*
 * A statement that writes the current savegame through the parameterless WriteSavegame.
 * SavegameSystem is fetched on first run and cached statically for every instance, and skipping
 * writes just as running does.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Savegame {
	[CBStatementMenuEntry("Saving/Save Current Savegame")]
	public class SaveCurrentSavegameCommand : CBCommand, CBComponent<SavegameSystem> {
		private static SavegameSystem savegameSystem;

		public void RegisterSystem( SavegameSystem System ) {
			savegameSystem = System;
		}

		public override void ResolveReferences( IExposedPropertyTable resolver ) { }

		public override void StartExecution() {
			if ( savegameSystem == null ) {
				RegisterSystem(SystemManager.GetSystem<SavegameSystem>());
			}

			savegameSystem.WriteSavegame();
		}

		public override void SkipExecution() {
			StartExecution();
		}
	}
}
