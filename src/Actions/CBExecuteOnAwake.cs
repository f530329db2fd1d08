using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Actions
{
	/// <summary>
	/// Execute the CBActions that are assigned in the public fields in the Unity Editor on Awake
	/// </summary>
	public class CBExecuteOnAwake : MonoBehaviour
	{
		public CBBaseAction action;

		void Awake()
		{
			// Runs during Awake, before other objects' Start, and only when the action is not
			// already running.
			if (action != null && !action.IsActive())
			{
				SystemManager.GetSystem<ActionSystem>().StartAction(action);
			}
		}
	}
}
