/*
 * True while the ActionSystem reports a cutscene running. The system is held in a static field
 * shared by all instances and fetched on first use.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.GlobalState
{
	[CBConditionName("Actions/Cutscene")]
	public class IsCutsceneRunningCondition : CBCondition, CBComponent<ActionSystem>
	{
		private static ActionSystem actionSystem;

		public void RegisterSystem(ActionSystem actionSystem)
		{
			IsCutsceneRunningCondition.actionSystem = actionSystem;
		}

		public override bool GetValue()
		{
			if (actionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ActionSystem>());
			}

			return actionSystem.IsCutsceneRunning();
		}
	}
}
