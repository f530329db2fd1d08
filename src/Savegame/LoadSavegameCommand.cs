/*
 * A statement that loads a savegame, either through the parameterless LoadSavegame when
 * useLastSavegame is set or from the slot number given by its int parameter. The SavegameSystem is
 * cached statically on first run, and skipping performs the same load.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Savegame {
	[CBStatementMenuEntry("Saving/Load Savegame")]
	public class LoadSavegameCommand : CBCommand, CBComponent<SavegameSystem> {
		[SerializeField]
		private bool useLastSavegame;

		[CBActionParameterType(typeof(CBIntActionParameter))]
		[SerializeField]
		private CBActionParameter slotParameter;

		private static SavegameSystem savegameSystem;

		public void RegisterSystem( SavegameSystem System ) {
			savegameSystem = System;
		}

		public override void ResolveReferences( IExposedPropertyTable resolver ) { }

		public override void StartExecution() {
			if ( savegameSystem == null ) {
				RegisterSystem(SystemManager.GetSystem<SavegameSystem>());
			}

			if ( !useLastSavegame ) {
				savegameSystem.LoadSavegame(getSlotId());
			}
			else {
				savegameSystem.LoadSavegame();
			}
		}

		public override void SkipExecution() {
			StartExecution();
		}

		/// <summary>
		/// The as-cast yields null for a missing parameter or one that isn't a
		/// CBIntActionParameter, and that case returns slot 0. For example, an unset parameter
		/// loads slot 0 instead of failing.
		/// </summary>
		private int getSlotId( ) {
			CBIntActionParameter actionParameter = slotParameter as CBIntActionParameter;
			return actionParameter != null ? actionParameter.GetIntValue() : 0;
		}
	}
}
