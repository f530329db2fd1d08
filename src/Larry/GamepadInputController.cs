/*
 * Maps gamepad input from a GamepadInputActions set onto the BaseInputController queries. Each
 * query combines the caller's InputContext flags with the action state, so most actions are
 * blocked during a cutscene and the skip actions work only during one. The cursor moves by the
 * stick direction scaled by mouseSpeed. Character movement is reported as a direction vector
 * rather than a world position.
 */
using UnityEngine;
using InControl;
using ZalveTec.AI;
using ZalveTec.Cameras;
using ZalveTec.InControl;

namespace ZalveTec.Larry
{
	[CreateAssetMenu(fileName="GamepadInputController", menuName = "Larry/Input/GamepadInputController")]
	public class GamepadInputController : BaseInputController
	{
		[Header("Config")]
		[SerializeField] private float mouseSpeed;

		private GamepadInputActions _inputActions;
		public GamepadInputActions inputActions
		{
			get
			{
				// The bindings are built on first access because the field starts out null on the
				// asset.
				if( _inputActions == null )
				{
					_inputActions = GamepadInputActions.CreateDefaultBindings();
				}
				return _inputActions;
			}
		}

		public override Vector2 GetCursorPosition(InputContext inputContext, Vector2 position)
		{
			return position + inputActions.MoveCursorDirectionAction.Value * mouseSpeed;
		}

		public override bool GetUseHotspotInput(InputContext context)
		{
			// Fires on a single press that is not a double press. GetUseHotspotImmediatelyInput
			// takes double presses, so the two queries cannot both be true for the same action
			// state.
			return !context.IsCutsceneRunning && context.IsHotspotSelected && inputActions.UseAction.WasPressed && !inputActions.UseAction.IsDoublePressed();
		}

		public override bool GetUseHotspotImmediatelyInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsHotspotSelected && inputActions.UseAction.IsDoublePressed();
		}

		public override bool GetExamineHotspotInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsHotspotSelected && inputActions.ExamineAction.WasPressed;
		}

		public override bool GetUseItemInput(InputContext context)
		{
			// UseItemAction also drives GetCombineItemInput, and the selected flags decide which
			// one fires. If both a hotspot and an item are selected, both queries return true.
			return !context.IsCutsceneRunning && context.IsItemEquipped && context.IsHotspotSelected && inputActions.UseItemAction.WasPressed;
		}

		public override bool GetExamineItemInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsItemSelected && inputActions.ExamineAction.WasPressed;
		}

		public override bool GetCombineItemInput(InputContext context)
		{
			return !context.IsCutsceneRunning && context.IsItemEquipped && context.IsItemSelected && inputActions.UseItemAction.WasPressed;
		}

		public override bool GetEquipItemInput(InputContext context)
		{
			// Equip shares UseAction with hotspot use. Only the IsItemSelected and
			// IsHotspotSelected flags tell the two apart.
			return !context.IsCutsceneRunning && context.IsItemSelected && inputActions.UseAction.WasPressed;
		}

		public override bool GetUnequipItemInput(InputContext context)
		{
			return false;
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
			// Detects an edge against a 0.1 threshold. It is true only when the value crosses from
			// above 0.1 to 0.1 or below, for example LastValue 0.8 and Value 0.05.
			return inputActions.ToggleSnoopsAction.Value <= 0.1f && inputActions.ToggleSnoopsAction.LastValue > 0.1f;
		}

		public override bool GetHideSnoopsInput(InputContext inputContext)
		{
			// Detects the opposite crossing, for example LastValue 0 and Value 0.5. Comparing
			// Value with LastValue stops it firing on every update while the input stays past the
			// threshold.
			return inputActions.ToggleSnoopsAction.Value > 0.1f && inputActions.ToggleSnoopsAction.LastValue <= 0.1f;
		}

		public override bool GetToggleSnoopsInput(InputContext context)
		{
			return false;
		}

		public override bool GetBossKeyInput(InputContext inputContext)
		{
			return false;
		}

		public override bool GetToggleMenuInput(InputContext context)
		{
			return !context.IsCutsceneRunning && inputActions.ToggleMenuAction.WasPressed;
		}

		public override bool GetTogglePhoneInput(InputContext context)
		{
			return !context.IsCutsceneRunning && inputActions.TogglePhoneAction.WasPressed;
		}

		public override bool GetToggleInventoryInput(InputContext context)
		{
			return !context.IsCutsceneRunning && inputActions.ToggleInventoryAction.WasPressed;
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
			// Compares the squared length against 0.1, which is a stick deflection of about 0.316.
			// For example, (0.3, 0.2) gives 0.13 and starts movement.
			return !context.IsCutsceneRunning && inputActions.MoveCharacterDirectionAction.Value.sqrMagnitude > 0.1f;
		}

		public override bool GetStopCharacterMovementInput(InputContext inputContext)
		{
			// Uses the exact complement of the start threshold, so outside cutscenes exactly one
			// of start and stop is true.
			return !inputContext.IsCutsceneRunning && inputActions.MoveCharacterDirectionAction.Value.sqrMagnitude <= 0.1f;
		}

		public override AgentTargetTypeEnum GetMovementTargetType(InputContext inputContext)
		{
			return AgentTargetTypeEnum.Direction;
		}

		public override bool GetMovementTargetPosition(InputContext inputContext, ref Vector3 targetPosition)
		{
			// Adds the raw stick vector, with z left at 0, to the caller's value, so the caller
			// supplies the origin. This method always reports success.
			targetPosition += (Vector3)inputActions.MoveCharacterDirectionAction.Value;
			return true;
		}
	}
}
