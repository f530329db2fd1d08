/*
 * Static predicates whose signature matches InputConditionActionTuple.Condition, so each can be
 * passed as a method group when building condition and action pairs. The two selection predicates
 * look only at the cutscene flag. The rest forward to the matching BaseInputController query and
 * leave all binding and context checks to the concrete controller.
 */
using UnityEngine;
using InControl;

namespace ZalveTec.Larry
{
	public static class InputConditions
	{
		public static bool UpdateHotspotSelection(BaseInputController inputController, InputContext inputContext)
		{
			// Selection may update whenever no cutscene is running, and the controller argument
			// plays no part.
			return !inputContext.IsCutsceneRunning;
		}

		public static bool ClearHotspotSelection(BaseInputController inputController, InputContext inputContext)
		{
			bool predicate = true;

			// Equivalent to returning IsCutsceneRunning. Selection is cleared during a cutscene,
			// which makes this the exact complement of UpdateHotspotSelection.
			return inputContext.IsCutsceneRunning == predicate;
		}

		public static bool StartCharacterMovement(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetStartCharacterMovementInput(inputContext);
		}

		public static bool StopCharacterMovement(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetStopCharacterMovementInput(inputContext);
		}

		public static bool UseHotspot(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetUseHotspotInput(inputContext);
		}

		public static bool QuickUseHotspot(BaseInputController inputController, InputContext inputContext)
		{
			// Covers the double-press path. Both controllers make UseHotspot reject double
			// presses, so at most one of the two is true for a given state.
			return inputController.GetUseHotspotImmediatelyInput(inputContext);
		}

		public static bool ExamineHotspot(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetExamineHotspotInput(inputContext);
		}

		public static bool UseItem(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetUseItemInput(inputContext);
		}

		public static bool ExamineItem(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetExamineItemInput(inputContext);
		}

		public static bool CombineItem(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetCombineItemInput(inputContext);
		}

		public static bool EquipItem(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetEquipItemInput(inputContext);
		}

		public static bool UnequipItem(BaseInputController inputController, InputContext inputContext)
		{
			// The mouse controller reports unequip as right click with an item equipped, and the
			// gamepad controller returns false.
			return inputController.GetUnequipItemInput(inputContext);
		}

		public static bool SkipText(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetSkipTextInput(inputContext);
		}

		public static bool SkipCutscenes(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetSkipCutsceneInput(inputContext);
		}

		/// <summary>
		/// Both controllers derive show and hide from opposite edges of one ToggleSnoops input.
		/// </summary>
		public static bool ShowSnoops(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetShowSnoopsInput(inputContext);
		}

		public static bool HideSnoops(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetHideSnoopsInput(inputContext);
		}

		public static bool ToggleSnoops(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetToggleSnoopsInput(inputContext);
		}

		/// <summary>
		/// Only the mouse-and-keyboard controller binds this (Ctrl+B), and unlike the other toggles
		/// it is not blocked during cutscenes.
		/// </summary>
		public static bool ToggleBossScreen(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetBossKeyInput(inputContext);
		}

		public static bool ToggleMenu(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetToggleMenuInput(inputContext);
		}

		/// <summary>
		/// Driven only by the gamepad; the mouse controller returns false.
		/// </summary>
		public static bool TogglePhone(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetTogglePhoneInput(inputContext);
		}

		public static bool ToggleInventory(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetToggleInventoryInput(inputContext);
		}

		public static bool ToggleUnter(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetToggleUnterInput(inputContext);
		}

		public static bool ToggleTimber(BaseInputController inputController, InputContext inputContext)
		{
			return inputController.GetToggleTimberInput(inputContext);
		}
	}
}
