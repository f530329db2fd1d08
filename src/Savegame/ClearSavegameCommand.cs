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

		/// <summary>
		/// Unlike the other commands, this never looks the system up, so RegisterSystem must run
		/// first.
		/// </summary>
		public override void StartExecution() {
			savegameSystem.ClearSavegame(id);
		}

		/// <summary>
		/// Skipping still clears the slot.
		/// </summary>
		public override void SkipExecution() {
			StartExecution();
		}
	}
}
