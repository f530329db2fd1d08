// Stand-in for XInputDotNetPure's pad state and player index (plain: no pad is ever connected).
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3
    }

    public struct GamePadState
    {
        /// <summary>The native state block as the XInput call fills it.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RawState
        {
            public uint dwPacketNumber;
            public RawPad Gamepad;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RawPad
        {
            public ushort wButtons;
            public byte bLeftTrigger;
            public byte bRightTrigger;
            public short sThumbLX;
            public short sThumbLY;
            public short sThumbRX;
            public short sThumbRY;
        }

        private readonly bool isConnected;
        private readonly uint packetNumber;

        public GamePadState(bool isConnected, RawState rawState)
        {
            this.isConnected = isConnected;
            packetNumber = rawState.dwPacketNumber;
        }

        public bool IsConnected { get { return isConnected; } }
        public uint PacketNumber { get { return packetNumber; } }
    }
}
