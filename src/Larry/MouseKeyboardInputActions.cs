/*
 * Declares the named InControl actions for mouse-and-keyboard play and builds a set with default
 * bindings. The private constructor forces creation through CreateDefaultBindings, which registers
 * each action by name and then attaches buttons and keys. Several actions share one input: left
 * click drives move, use, select item and skip text, so the controller separates them with
 * InputContext flags. Escape feeds both skip cutscene and menu toggle, which are split by the
 * cutscene check.
 */
using UnityEngine;
using InControl;

namespace ZalveTec.Larry
{
	public class MouseKeyboardInputActions : PlayerActionSet
	{
		public readonly PlayerAction MoveCharacterAction;

		public readonly PlayerAction UseAction;
		public readonly PlayerAction ExamineAction;

		public readonly PlayerAction SetItemAction;
		public readonly PlayerAction ClearItemAction;

		public readonly PlayerAction SkipTextAction;
		public readonly PlayerAction SkipCutsceneAction;

		public readonly PlayerAction ToggleBossKeyAction;
		public readonly PlayerAction ToggleMenuAction;
		public readonly PlayerAction ToggleInventoryAction;
		public readonly PlayerAction ToggleInventoryMouseWheelAction;
		public readonly PlayerAction ToggleUnterAction;
		public readonly PlayerAction ToggleTimberAction;
		public readonly PlayerAction ToggleSnoopsAction;

		/// <summary>
		/// Actions are created here with CreatePlayerAction so they belong to this set, and the
		/// readonly fields can only be assigned in the constructor.
		/// </summary>
		private MouseKeyboardInputActions()
		{
			MoveCharacterAction	= CreatePlayerAction("Move");

			UseAction			= CreatePlayerAction("Use");
			ExamineAction		= CreatePlayerAction("Examine");
			
			SetItemAction		= CreatePlayerAction("Select Item");
			ClearItemAction		= CreatePlayerAction("Clear Item");

			SkipTextAction		= CreatePlayerAction("Skip Text");
			SkipCutsceneAction  = CreatePlayerAction("Skip Cutscene");

			ToggleBossKeyAction			= CreatePlayerAction("Toggle BossKey");
			ToggleMenuAction 			= CreatePlayerAction("Toggle Menu");
			ToggleInventoryAction 		= CreatePlayerAction("Toggle Inventory");
			ToggleInventoryMouseWheelAction = CreatePlayerAction("Toggle Inventory Mouse Wheel");
			ToggleUnterAction 			= CreatePlayerAction("Toggle Unter");
			ToggleTimberAction 			= CreatePlayerAction("Toggle Timber");
			ToggleSnoopsAction 			= CreatePlayerAction("Toggle Snoops");
		}

		public static MouseKeyboardInputActions CreateDefaultBindings()
		{
			var inputActions = new MouseKeyboardInputActions();

			inputActions.MoveCharacterAction.AddDefaultBinding(Mouse.LeftButton);

			inputActions.UseAction.AddDefaultBinding(Mouse.LeftButton);
			inputActions.ExamineAction.AddDefaultBinding(Mouse.RightButton);

			inputActions.SetItemAction.AddDefaultBinding(Mouse.LeftButton);
			inputActions.ClearItemAction.AddDefaultBinding(Mouse.RightButton);

			inputActions.SkipTextAction.AddDefaultBinding(Mouse.LeftButton);
			inputActions.SkipTextAction.AddDefaultBinding(Key.Space);
			inputActions.SkipCutsceneAction.AddDefaultBinding(Key.Escape);

			// KeyCombo needs B and Control held together, so the boss key is the Ctrl+B chord.
			inputActions.ToggleBossKeyAction.AddDefaultBinding(new KeyCombo(Key.B, Key.Control));
			inputActions.ToggleMenuAction.AddDefaultBinding(Key.Escape);
			inputActions.ToggleInventoryAction.AddDefaultBinding(Key.I);
			// Both wheel directions map to one action, so scrolling either way can toggle the
			// inventory.
			inputActions.ToggleInventoryMouseWheelAction.AddDefaultBinding(Mouse.PositiveScrollWheel);
			inputActions.ToggleInventoryMouseWheelAction.AddDefaultBinding(Mouse.NegativeScrollWheel);
			inputActions.ToggleUnterAction.AddDefaultBinding(Key.U);
			inputActions.ToggleTimberAction.AddDefaultBinding(Key.T);
			inputActions.ToggleSnoopsAction.AddDefaultBinding(Mouse.MiddleButton);
			// Space is also bound to SkipText. The controller lets SkipText through only during
			// cutscenes, while the snoops queries do not check the context.
			inputActions.ToggleSnoopsAction.AddDefaultBinding(Key.Space);

            inputActions.MoveCharacterAction.AddDefaultBinding(Mouse.LeftButton);

			return inputActions;
		}
	}
}
