/*
 * Thin static wrapper over native XInput calls that reads a pad's state and sets its two motor
 * speeds.
 */
using System;
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
	// Gets the current state of Xbox gamePads.
	public class GamePad
	{
		public static GamePadState GetState(PlayerIndex playerIndex)
		{
			// The unmanaged buffer sized to RawState is freed in the finally block, even if the
			// call or marshaling throws.
			IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GamePadState.RawState)));
			try
			{
				uint result = Imports.XInputGamePadGetState((uint)playerIndex, buffer);
				GamePadState.RawState rawState = (GamePadState.RawState)Marshal.PtrToStructure(buffer, typeof(GamePadState.RawState));
				// Only a zero native result is passed as true.
				return new GamePadState(result == 0, rawState);
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}

		public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			Imports.XInputGamePadSetState((uint)playerIndex, leftMotor, rightMotor);
		}
	}
}
