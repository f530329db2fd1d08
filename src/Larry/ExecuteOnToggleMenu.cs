/*
 * Starts a configured action whenever the input system raises ToggleMenuEvent, unless that action
 * is already active. The action and input systems sit in static fields shared by every instance.
 * They are filled either by RegisterSystem or from SystemManager in Awake, and OnEnable subscribes
 * through the input system, so it relies on that lookup having happened first.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
	public class ExecuteOnToggleMenu : MonoBehaviour, CBComponent<InputSystem>, CBComponent<ActionSystem>
	{
		[SerializeField] CBBaseAction action;
		/// <summary>
		/// Static fields, so the first system registered wins and later RegisterSystem calls leave
		/// them unchanged.
		/// </summary>
		private static ActionSystem actionSystem;
		private static InputSystem inputSystem;

		public void RegisterSystem(ActionSystem actionSystem)
		{
			if( ExecuteOnToggleMenu.actionSystem == null )
			{
				ExecuteOnToggleMenu.actionSystem = actionSystem;
			}
		}

		public void RegisterSystem(InputSystem inputSystem)
		{
			if (ExecuteOnToggleMenu.inputSystem == null)
			{
				ExecuteOnToggleMenu.inputSystem = inputSystem;
			}
		}

		void Awake()
		{
			if( actionSystem == null )
			{
				RegisterSystem( SystemManager.GetSystem<ActionSystem>());
			}

			if (inputSystem == null)
			{
				RegisterSystem( SystemManager.GetSystem<InputSystem>());
			}
		}

		void OnEnable()
		{
			inputSystem.ToggleMenuEvent += onChangeToMenu;
		}

		void OnDisable()
		{
			inputSystem.ToggleMenuEvent -= onChangeToMenu;
		}

		void OnDestroy()
		{
			inputSystem.ToggleMenuEvent -= onChangeToMenu;
		}

		private void onChangeToMenu()
		{
			// Keeps repeated menu toggles from starting the same action again while it is still
			// running.
			if( !action.IsActive() )
			{
				actionSystem.StartAction( action );
			}
		}
	}
}
