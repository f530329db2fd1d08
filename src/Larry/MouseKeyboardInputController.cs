/*
 * Maps mouse-and-keyboard actions onto the BaseInputController queries and uses the InputContext
 * flags to split shared buttons. Left click means use, equip, combine or walk, and right click
 * means examine or unequip, depending on what is selected and whether an item is equipped. The
 * cursor is the raw mouse position, and movement targets are world points projected through the
 * active camera. Bindings are built on first use of the private inputActions property.
 */
using UnityEngine;
using InControl;
using ZalveTec.AI;
using ZalveTec.Cameras;
using ZalveTec.InControl;

namespace ZalveTec.Larry
{
	[CreateAssetMenu(fileName="MouseKeyboardInputController", menuName = "Larry/Input/MouseKeyboardInputController")]
	public class MouseKeyboardInputController : BaseInputController
	{
		private MouseKeyboardInputActions _inputActions;
		private MouseKeyboardInputActions inputActions
		{
			get
			{
				if( _inputActions == null )
				{
					_inputActions = MouseKeyboardInputActions.CreateDefaultBindings();
				}
				return _inputActions;
			}
		}

		public override Vector2 GetCursorPosition(InputContext inputContext, Vector2 position)
		{
			// Ignores the passed position and returns the mouse position in screen pixels, with
			// its z dropped.
			return UnityEngine.Input.mousePosition;
		}

		public override bool GetUseHotspotInput(InputContext context)
		{
			// Requiring no equipped item means a left click on a hotspot goes to GetUseItemInput
			// whenever an item is held.
			return !context.IsCutsceneRunning && context.IsHotspotSelected && !context.IsItemEquipped && 
				inputActions.UseAction.WasPressed && !inputActions.UseAction.IsDoublePressed();
		}

		public override bool GetUseHotspotImmediatelyInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsHotspotSelected && !context.IsItemEquipped && 
				inputActions.UseAction.IsDoublePressed();
		}

		public override bool GetExamineHotspotInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsHotspotSelected && !context.IsItemEquipped && 
				inputActions.ExamineAction.WasPressed;
		}

		public override bool GetUseItemInput(InputContext context)
		{
			// Uses the same click as GetCombineItemInput. If a hotspot and an item are both
			// selected while an item is equipped, both queries return true.
			return !context.IsCutsceneRunning && context.IsItemEquipped && context.IsHotspotSelected &&
				inputActions.UseAction.WasPressed;
		}

		public override bool GetExamineItemInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsItemSelected && !context.IsItemEquipped &&
				inputActions.ExamineAction.WasPressed;
		}

		public override bool GetCombineItemInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsItemSelected && context.IsItemEquipped && 
				inputActions.UseAction.WasPressed;
		}

		public override bool GetEquipItemInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsItemSelected && !context.IsItemEquipped && 
				inputActions.UseAction.WasPressed;
		}

		public override bool GetUnequipItemInput(InputContext context)
		{
			// Right click with an item equipped means unequip. Both examine queries require no
			// equipped item, so right click never means examine and unequip at once.
			return !context.IsCutsceneRunning && context.IsItemEquipped &&
				inputActions.ExamineAction.WasPressed;
		}

		public override bool GetSkipTextInput(InputContext context)
		{
			return context.IsCutsceneRunning && inputActions.SkipTextAction.WasPressed;
		}

		public override bool GetSkipCutsceneInput(InputContext context)
		{
			return context.IsCutsceneRunning && inputActions.SkipCutsceneAction.WasPressed;
		}

		public override bool GetShowSnoopsInput(InputContext inputContext)
		{
			// Snoops show while the binding is held: press shows, release hides, and there is no
			// cutscene check.
			return inputActions.ToggleSnoopsAction.WasPressed;
		}

		public override bool GetHideSnoopsInput(InputContext inputContext)
		{
			return inputActions.ToggleSnoopsAction.WasReleased;
		}

		public override bool GetToggleSnoopsInput(InputContext context)
		{
			return false;
		}

		public override bool GetBossKeyInput(InputContext inputContext)
		{
			// Not gated by the cutscene flag, so the boss key also works during cutscenes.
			return inputActions.ToggleBossKeyAction.WasPressed;
		}

		public override bool GetToggleMenuInput(InputContext context)
		{
			return !context.IsCutsceneRunning && inputActions.ToggleMenuAction.WasPressed;
		}

		public override bool GetTogglePhoneInput(InputContext inputContext)
		{
			return false;
		}

		public override bool GetToggleInventoryInput(InputContext context)
		{
			return !context.IsCutsceneRunning && (inputActions.ToggleInventoryAction.WasPressed || 
				    PlayerActionExtensions.IsPressed( inputActions.ToggleInventoryMouseWheelAction, true ));
		}

		public override bool GetToggleUnterInput(InputContext context)
		{
			return !context.IsCutsceneRunning && inputActions.ToggleUnterAction.WasPressed;
		}

		public override bool GetToggleTimberInput(InputContext context)
		{
			return !context.IsCutsceneRunning && inputActions.ToggleTimberAction.WasPressed;
		}

		public override bool GetStartCharacterMovementInput(InputContext context)
		{
			// Walking starts only on a click away from any hotspot; a click on a hotspot goes to
			// the hotspot queries instead.
			return !context.IsCutsceneRunning && !context.IsHotspotSelected && inputActions.MoveCharacterAction.WasPressed;
		}

		public override bool GetStopCharacterMovementInput(InputContext inputContext)
		{
			return false;
		}

		public override AgentTargetTypeEnum GetMovementTargetType(InputContext inputContext)
		{
			return AgentTargetTypeEnum.Position;
		}

		public override bool GetMovementTargetPosition(InputContext context, ref Vector3 targetPosition)
		{
			// Without a camera component or its Unity Camera the cursor cannot be projected, so
			// the method returns false and leaves targetPosition unchanged.
			if( context.ActiveCamera != null && context.ActiveCamera.Camera != null )
			{
				// Replaces the caller's value rather than adding to it. The mouse z is 0, so the
				// point lies on the camera's plane, which gives the x and y under the cursor for
				// an orthographic camera.
				targetPosition = context.ActiveCamera.Camera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
				return true;
			}
			return false;
		}
	}
}
