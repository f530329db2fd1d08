/*
 * Polls one KeyCode each frame and starts Action on key down or key up, or on every frame it is
 * held.
 */
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Execute the CBActions that are assigned in the public fields in the Unity Editor on Key Events
    /// </summary>
	public class CBExecuteOnKey : MonoBehaviour, CBComponent<ActionSystem>
    {
		public CBBaseAction Action;

		public KeyEventType EventType;

		public KeyCode Key;

		private ActionSystem actionSystem;

		void Awake()
		{
			RegisterSystem(SystemManager.GetSystem<ActionSystem>());
		}

		public void RegisterSystem(ActionSystem actionSystem)
		{
			this.actionSystem = actionSystem;
		}

		void Execute()
		{
            actionSystem.StartAction(Action);
		}

		void Update()
		{
			switch (EventType)
			{
				case KeyEventType.KeyDown:
					if (UnityEngine.Input.GetKeyDown(Key))
					{
						Execute();
					}
					break;

				// Fires on each frame the key is held, so StartAction is requested repeatedly
				// during a long press.
				case KeyEventType.KeyPressed:
					if (UnityEngine.Input.GetKey(Key))
					{
						Execute();
					}
					break;

				case KeyEventType.KeyUp:
					if (UnityEngine.Input.GetKeyUp(Key))
					{
						Execute();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Serialized by value, so reordering these members changes the event type of existing
		/// components.
		/// </summary>
		public enum KeyEventType
		{
			KeyUp,
			KeyDown,
			KeyPressed
		}
	}
}
