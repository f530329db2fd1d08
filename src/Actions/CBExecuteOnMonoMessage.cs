using ZalveTec.GameLogic;
using ZalveTec.Utils;
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Actions
{
	/// <summary>
	/// Execute the CBActions that are assigned in the public fields in the Unity Editor on Mono Messages
	/// </summary>
	public class CBExecuteOnMonoMessage : OnMonoMessage
	{
		public CBBaseAction action;
		public MonoMessagesEnum message;

		protected override void Execute(MonoMessagesEnum message)
		{
			// Only the configured message starts the action, and never while it is still active.
			if (action != null && this.message == message && !action.IsActive())
			{
				SystemManager.GetSystem<ActionSystem>().StartAction(action);
			}
		}
	}
}
