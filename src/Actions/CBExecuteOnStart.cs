using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Actions
{
	/// <summary>
	/// Execute the CBActions that are assigned in the public fields in the Unity Editor on Start
	/// </summary>
	public class CBExecuteOnStart : MonoBehaviour, CBComponent<ActionSystem>
	{
		[SerializeField] private CBBaseAction action;

		private ActionSystem actionSystem;

		private void Start()
		{
			// With no action assigned, the system is never looked up.
			if (action != null)
			{
				RegisterSystem(SystemManager.GetSystem<ActionSystem>());
				actionSystem.StartAction(action);
			}
		}

		public void RegisterSystem(ActionSystem actionSystem)
		{
			this.actionSystem = actionSystem;
		}
	}
}
