// Stand-in for XInputDotNetPure's native XInput calls (plain: every pad answers "not connected").
using System;
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
    public static class Imports
    {
        /// <summary>The XInput answer for a pad that is not connected.</summary>
        public const uint ERROR_DEVICE_NOT_CONNECTED = 1167;

        /// <summary>Fills the state with zeros and answers ERROR_DEVICE_NOT_CONNECTED.</summary>
        public static uint XInputGamePadGetState(uint playerIndex, IntPtr state)
        {
            if (state != IntPtr.Zero)
            {
                Marshal.StructureToPtr(new GamePadState.RawState(), state, false);
            }
            return ERROR_DEVICE_NOT_CONNECTED;
        }

        /// <summary>Does nothing: there is no pad to rumble.</summary>
        public static void XInputGamePadSetState(uint playerIndex, float leftMotor, float rightMotor)
        {
        }
    }
}
