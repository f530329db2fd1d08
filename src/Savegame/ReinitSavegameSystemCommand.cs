/*
 * A statement that calls ReInit on the SavegameSystem, which is fetched from SystemManager on
 * first run and cached in a static field shared by all instances. Skipping the statement still
 * reinitialises.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Savegame {
	[CBStatementMenuEntry("Saving/ReInit Savegame System")]
	public class ReinitSavegameSystemCommand : CBCommand, CBComponent<SavegameSystem> {
		private static SavegameSystem savegameSystem;


		public void RegisterSystem( SavegameSystem System ) {
			savegameSystem = System;
		}

		public override void ResolveReferences( IExposedPropertyTable resolver ) { }

		public override void StartExecution() {
			if ( savegameSystem == null ) {
				RegisterSystem(SystemManager.GetSystem<SavegameSystem>());
			}

			savegameSystem.ReInit();
		}

		public override void SkipExecution() {
			StartExecution();
		}
	}
}
