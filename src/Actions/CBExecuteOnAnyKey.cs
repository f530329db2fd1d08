using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Execute the CBActions that are assigned in the public fields in the Unity Editor on Key Events
    /// </summary>
	public class CBExecuteOnAnyKey : MonoBehaviour, CBComponent<ActionSystem>
    {
		public CBBaseAction LinkedAction;

		private ActionSystem actionSystem;

        void Awake()
		{
			RegisterSystem(SystemManager.GetSystem<ActionSystem>());
		}

		public void RegisterSystem(ActionSystem actionSystem)
		{
			this.actionSystem = actionSystem;
		}

		void Update()
		{
			// True on every frame a key is held, so StartAction is called repeatedly while any key
			// is down.
			if (UnityEngine.Input.anyKey)
			{
                actionSystem.StartAction(LinkedAction);
			}
		}
	}
}
