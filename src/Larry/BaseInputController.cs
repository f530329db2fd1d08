/*
 * Defines what every input scheme must provide. It is a ScriptableObject asset that reads an
 * InputContext describing cutscene, hotspot and item state and reports whether the player
 * triggered each action. The concrete gamepad and mouse-and-keyboard controllers map their
 * bindings onto these queries. InputConditions forwards to them, so callers can swap controller
 * assets without changing their conditions.
 */
using UnityEngine;
using ZalveTec.AI;
using ZalveTec.Cameras;

namespace ZalveTec.Larry
{
	public abstract class BaseInputController : ScriptableObject
	{
		/// <summary>
		/// Returns the new cursor position. The gamepad offsets the passed position, while the
		/// mouse ignores it and reads the pointer directly.
		/// </summary>
		public abstract Vector2 GetCursorPosition(InputContext inputContext, Vector2 position);

		public abstract bool GetUseHotspotInput(InputContext inputContext);
		public abstract bool GetUseHotspotImmediatelyInput(InputContext inputContext);
		public abstract bool GetExamineHotspotInput(InputContext inputContext);

		public abstract bool GetUseItemInput(InputContext inputContext);
		public abstract bool GetExamineItemInput(InputContext inputContext);
		public abstract bool GetCombineItemInput(InputContext inputContext);

		public abstract bool GetEquipItemInput(InputContext inputContext);
		public abstract bool GetUnequipItemInput(InputContext inputContext);

		public abstract bool GetSkipTextInput(InputContext inputContext);
		public abstract bool GetSkipCutsceneInput(InputContext inputContext);

		public abstract bool GetShowSnoopsInput(InputContext inputContext);
		public abstract bool GetHideSnoopsInput(InputContext inputContext);
		public abstract bool GetToggleSnoopsInput(InputContext inputContext);

		public abstract bool GetBossKeyInput(InputContext inputContext);
		public abstract bool GetToggleMenuInput(InputContext inputContext);
		public abstract bool GetTogglePhoneInput(InputContext inputContext);
		public abstract bool GetToggleInventoryInput(InputContext inputContext);
		public abstract bool GetToggleUnterInput(InputContext inputContext);
		public abstract bool GetToggleTimberInput(InputContext inputContext);

		public abstract bool GetStartCharacterMovementInput(InputContext inputContext);
		public abstract bool GetStopCharacterMovementInput(InputContext inputContext);

		/// <summary>
		/// Tells callers how to read GetMovementTargetPosition: the gamepad reports Direction and
		/// the mouse reports Position.
		/// </summary>
		public abstract AgentTargetTypeEnum GetMovementTargetType(InputContext inputContext);
		/// <summary>
		/// Writes the target into the ref argument and returns whether it is usable. The gamepad
		/// adds to the incoming value while the mouse overwrites it, so the caller's starting value
		/// matters.
		/// </summary>
		public abstract bool GetMovementTargetPosition(InputContext inputContext, ref Vector3 targetPosition);
	}
}
