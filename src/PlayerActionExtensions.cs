using System.Runtime.CompilerServices;
using InControl;
using UnityEngine;

namespace ZalveTec  {
	namespace InControl  {

		public static class PlayerActionExtensions {

			/// <summary>
			/// A second press within this many seconds of the first makes a double press.
			/// </summary>
			public const float DoublePressInterval = 0.2f;

			private class PressRecord {
				public float lastPressTime = float.MinValue;
				public int frame = -1;
				public bool doublePressed;
			}

			private static readonly ConditionalWeakTable<PlayerAction, PressRecord> pressRecords = new ConditionalWeakTable<PlayerAction, PressRecord>();

			/// <summary>
			/// With once set, only the frame in which the action became pressed counts, so a
			/// mouse-wheel turn spanning frames toggles once.
			/// </summary>
			public static bool IsPressed(PlayerAction action, bool once) {
				return once ? action.WasPressed : action.IsPressed;
			}

			/// <summary>
			/// True in the frame the action is pressed a second time within DoublePressInterval; a
			/// third press starts a new pair. Presses are seen when this is asked in their frame.
			/// </summary>
			public static bool IsDoublePressed(this PlayerAction action) {
				PressRecord record = pressRecords.GetOrCreateValue(action);
				if (record.frame != Time.frameCount) {
					record.frame = Time.frameCount;
					record.doublePressed = false;
					if (action.WasPressed) {
						record.doublePressed = Time.unscaledTime - record.lastPressTime <= DoublePressInterval;
						record.lastPressTime = record.doublePressed ? float.MinValue : Time.unscaledTime;
					}
				}
				return record.doublePressed;
			}

			/// <summary>
			/// Binds every key, mouse control and device control that the controls list.
			/// </summary>
			public static void AddDefaultBindings(this PlayerAction action, CBInputControls controls) {
				foreach (Key key in controls.GetKeyControls()) {
					action.AddDefaultBinding(key);
				}
				foreach (Mouse mouse in controls.GetMouseControls()) {
					action.AddDefaultBinding(mouse);
				}
				foreach (InputControlType control in controls.GetDeviceControls()) {
					action.AddDefaultBinding(control);
				}
			}
		}
	}
}
