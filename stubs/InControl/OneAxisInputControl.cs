// Stand-in for InControl's OneAxisInputControl and InputControl: a value a frame with the last
// frame's value and the pressed state derived from it.
using UnityEngine;

namespace InControl
{
    public class OneAxisInputControl
    {
        private float value, lastValue, rawValue;
        private bool state, lastState;

        /// <summary>Raw magnitudes up to LowerDeadZone read as 0, from UpperDeadZone on as 1.</summary>
        public float LowerDeadZone = 0f;
        public float UpperDeadZone = 1f;
        /// <summary>The control is pressed while the magnitude of its value is above this.</summary>
        public float StateThreshold = 0f;

        public ulong UpdateTick { get; private set; }
        public float Value { get { return value; } }
        public float LastValue { get { return lastValue; } }
        public float RawValue { get { return rawValue; } }
        public bool State { get { return state; } }
        public bool LastState { get { return lastState; } }
        public bool IsPressed { get { return state; } }
        public bool WasPressed { get { return state && !lastState; } }
        public bool WasReleased { get { return !state && lastState; } }
        public bool HasChanged { get { return value != lastValue || state != lastState; } }

        /// <summary>Commits a frame: the current value becomes LastValue and the given raw value, through the dead zones, the Value.</summary>
        public void UpdateWithValue(float raw, ulong updateTick)
        {
            lastValue = value;
            lastState = state;
            rawValue = raw;
            float magnitude = Mathf.Abs(raw);
            value = magnitude <= LowerDeadZone ? 0f : Mathf.Sign(raw) * Mathf.InverseLerp(LowerDeadZone, UpperDeadZone, magnitude);
            state = Mathf.Abs(value) > StateThreshold;
            UpdateTick = updateTick;
        }

        /// <summary>Sets the value and its last value to zero.</summary>
        public void ClearInputState()
        {
            value = lastValue = rawValue = 0f;
            state = lastState = false;
        }

        public static implicit operator float(OneAxisInputControl control)
        {
            return control.Value;
        }
    }

    /// <summary>One control of a device; a program or a test sets its value with InputDevice.SetControlValue.</summary>
    public class InputControl : OneAxisInputControl
    {
        public static readonly InputControl Null = new InputControl("None", InputControlType.None);

        /// <summary>The value the device commits at its next update.</summary>
        internal float nextValue;

        public InputControl(string handle, InputControlType target)
        {
            Handle = handle;
            Target = target;
        }

        public string Handle { get; private set; }
        public InputControlType Target { get; private set; }
        public bool IsNullControl { get { return ReferenceEquals(this, Null); } }

        public bool IsButton
        {
            get { return Target >= InputControlType.LeftStickButton && Target <= InputControlType.Create && !isAnalog(Target); }
        }

        private static bool isAnalog(InputControlType t)
        {
            switch (t)
            {
                case InputControlType.LeftStickUp:
                case InputControlType.LeftStickDown:
                case InputControlType.LeftStickLeft:
                case InputControlType.LeftStickRight:
                case InputControlType.RightStickUp:
                case InputControlType.RightStickDown:
                case InputControlType.RightStickLeft:
                case InputControlType.RightStickRight:
                case InputControlType.LeftTrigger:
                case InputControlType.RightTrigger:
                    return true;
            }
            return false;
        }

        public override string ToString()
        {
            return Handle;
        }
    }
}
