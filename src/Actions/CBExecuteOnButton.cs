/*
 * Polls a named input button every frame and starts Action on the chosen edge, or on every held
 * frame.
 */
using ZalveTec.References;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Execute the CBActions that are assigned in the public fields in the Unity Editor on Button Events
    /// </summary>
	public class CBExecuteOnButton : MonoBehaviour, CBComponent<ActionSystem>
	{
		public CBBaseAction Action;

		public ButtonEventType EventType;

		/// <summary>
		/// Must name an axis defined in Unity's Input Manager; otherwise Unity's GetButton calls
		/// throw an ArgumentException.
		/// </summary>
		[InputAxis]
		public string ButtonId;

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
				case ButtonEventType.KeyDown:
					if (UnityEngine.Input.GetButtonDown(ButtonId))
					{
						Execute();
					}
					break;

				// Calls StartAction again on every frame the button stays held, not only once.
				case ButtonEventType.KeyPressed:
					if (UnityEngine.Input.GetButton(ButtonId))
					{
						Execute();
					}
					break;

				case ButtonEventType.KeyUp:
					if (UnityEngine.Input.GetButtonUp(ButtonId))
					{
						Execute();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Stored by value, so reordering members changes existing selections.
		/// </summary>
		public enum ButtonEventType
		{
			KeyUp,
			KeyDown,
			KeyPressed
		}
	}
}
