// Stand-in for InControl's InputDevice: a named device with one control per InputControlType, whose
// values a program or a test sets (SetControlValue) and the device commits once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public class InputDevice
    {
        private static readonly InputControlType[] types = (InputControlType[])Enum.GetValues(typeof(InputControlType));
        private static readonly InputControlType[] commandButtons =
        {
            InputControlType.Back, InputControlType.Start, InputControlType.Select, InputControlType.System,
            InputControlType.Options, InputControlType.Pause, InputControlType.Menu, InputControlType.Share,
            InputControlType.View, InputControlType.Home, InputControlType.Minus, InputControlType.Plus, InputControlType.Create
        };

        /// <summary>The device that stands for none: all its controls stay at zero (after the tables above, which it needs).</summary>
        public static readonly InputDevice Null = new InputDevice("None", InputDeviceClass.Unknown);

        private readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

        public readonly TwoAxisInputControl LeftStick = new TwoAxisInputControl();
        public readonly TwoAxisInputControl RightStick = new TwoAxisInputControl();
        public readonly TwoAxisInputControl DPad = new TwoAxisInputControl();
        /// <summary>The DPad while it is pressed, else the left stick.</summary>
        public readonly TwoAxisInputControl Direction = new TwoAxisInputControl();

        public InputDevice(string name) : this(name, InputDeviceClass.Controller)
        {
        }

        public InputDevice(string name, InputDeviceClass deviceClass, InputDeviceStyle deviceStyle = InputDeviceStyle.Unknown)
        {
            Name = name;
            DeviceClass = deviceClass;
            DeviceStyle = deviceStyle;
            foreach (InputControlType t in types)
            {
                controls[t] = new InputControl(t.ToString(), t);
            }
        }

        public string Name { get; set; }
        public string Meta { get; set; }
        public InputDeviceClass DeviceClass { get; set; }
        public InputDeviceStyle DeviceStyle { get; set; }
        public bool IsAttached { get; internal set; }
        public bool IsActive { get { return InputManager.ActiveDevice == this; } }
        public bool IsNullDevice { get { return ReferenceEquals(this, Null); } }
        /// <summary>The update tick at which a control of the device was last moved or pressed.</summary>
        public ulong LastInputTick { get; private set; }

        #region controls
        public InputControl GetControl(InputControlType controlType)
        {
            InputControl control;
            return controls.TryGetValue(controlType, out control) ? control : InputControl.Null;
        }

        public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
        public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }
        public InputControl RightStickX { get { return GetControl(InputControlType.RightStickX); } }
        public InputControl RightStickY { get { return GetControl(InputControlType.RightStickY); } }
        public InputControl LeftStickButton { get { return GetControl(InputControlType.LeftStickButton); } }
        public InputControl RightStickButton { get { return GetControl(InputControlType.RightStickButton); } }
        public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }
        public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }
        public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }
        public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }
        public InputControl LeftTrigger { get { return GetControl(InputControlType.LeftTrigger); } }
        public InputControl RightTrigger { get { return GetControl(InputControlType.RightTrigger); } }
        public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }
        public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }
        public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
        public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
        public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
        public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
        /// <summary>Pressed while any menu button (Start, Back, Options, Menu...) is.</summary>
        public InputControl Command { get { return GetControl(InputControlType.Command); } }

        /// <summary>The first button that is pressed, or InputControl.Null.</summary>
        public InputControl AnyButton
        {
            get
            {
                foreach (InputControl c in controls.Values)
                {
                    if (c.IsButton && c.IsPressed)
                    {
                        return c;
                    }
                }
                return InputControl.Null;
            }
        }

        public bool AnyButtonIsPressed { get { return !AnyButton.IsNullControl; } }
        #endregion

        #region setting values
        /// <summary>
        /// Sets the value a control reports from the next update (the next frame) on, until it is set again.
        /// An axis (LeftStickX, DPadY...) sets its two directions; Command sets Start.
        /// </summary>
        public void SetControlValue(InputControlType controlType, float value)
        {
            if (IsNullDevice)
            {
                return;
            }
            switch (controlType)
            {
                case InputControlType.LeftStickX: setAxis(InputControlType.LeftStickLeft, InputControlType.LeftStickRight, value); return;
                case InputControlType.LeftStickY: setAxis(InputControlType.LeftStickDown, InputControlType.LeftStickUp, value); return;
                case InputControlType.RightStickX: setAxis(InputControlType.RightStickLeft, InputControlType.RightStickRight, value); return;
                case InputControlType.RightStickY: setAxis(InputControlType.RightStickDown, InputControlType.RightStickUp, value); return;
                case InputControlType.DPadX: setAxis(InputControlType.DPadLeft, InputControlType.DPadRight, value); return;
                case InputControlType.DPadY: setAxis(InputControlType.DPadDown, InputControlType.DPadUp, value); return;
                case InputControlType.Command: controlType = InputControlType.Start; break;
            }
            GetControl(controlType).nextValue = value;
        }

        public void SetControlValue(InputControlType controlType, bool pressed)
        {
            SetControlValue(controlType, pressed ? 1f : 0f);
        }

        private void setAxis(InputControlType negative, InputControlType positive, float value)
        {
            GetControl(negative).nextValue = Mathf.Max(0f, -value);
            GetControl(positive).nextValue = Mathf.Max(0f, value);
        }

        /// <summary>Sets every control back to zero.</summary>
        public void ClearInputState()
        {
            foreach (InputControl c in controls.Values)
            {
                c.nextValue = 0f;
                c.ClearInputState();
            }
            foreach (TwoAxisInputControl c in new[] { LeftStick, RightStick, DPad, Direction })
            {
                c.ClearInputState();
            }
        }
        #endregion

        #region update
        /// <summary>Called before the controls commit: a device that reads hardware sets the next values here.</summary>
        protected virtual void ReadControls()
        {
        }

        /// <summary>Whether the device had input this frame besides a control that was moved or pressed.</summary>
        protected virtual bool HadOtherInput()
        {
            return false;
        }

        /// <summary>Commits the controls' values for this update tick (InputManager calls it once a frame).</summary>
        public virtual void Update(ulong updateTick, float deltaTime)
        {
            ReadControls();
            bool input = false;
            foreach (InputControl c in controls.Values)
            {
                if (c.Target < InputControlType.LeftStickX)
                {
                    c.UpdateWithValue(c.nextValue, updateTick);
                    input |= c.HasChanged && c.IsPressed;
                }
            }
            float lx = axis(InputControlType.LeftStickLeft, InputControlType.LeftStickRight, InputControlType.LeftStickX, updateTick);
            float ly = axis(InputControlType.LeftStickDown, InputControlType.LeftStickUp, InputControlType.LeftStickY, updateTick);
            float rx = axis(InputControlType.RightStickLeft, InputControlType.RightStickRight, InputControlType.RightStickX, updateTick);
            float ry = axis(InputControlType.RightStickDown, InputControlType.RightStickUp, InputControlType.RightStickY, updateTick);
            float dx = axis(InputControlType.DPadLeft, InputControlType.DPadRight, InputControlType.DPadX, updateTick);
            float dy = axis(InputControlType.DPadDown, InputControlType.DPadUp, InputControlType.DPadY, updateTick);
            LeftStick.UpdateWithAxes(lx, ly, updateTick);
            RightStick.UpdateWithAxes(rx, ry, updateTick);
            DPad.UpdateWithAxes(dx, dy, updateTick);
            if (dx != 0f || dy != 0f)
            {
                Direction.UpdateWithAxes(dx, dy, updateTick);
            }
            else
            {
                Direction.UpdateWithAxes(lx, ly, updateTick);
            }
            float command = 0f;
            foreach (InputControlType t in commandButtons)
            {
                command = Mathf.Max(command, GetControl(t).Value);
            }
            Command.UpdateWithValue(command, updateTick);
            if (input || HadOtherInput())
            {
                LastInputTick = updateTick;
            }
        }

        private float axis(InputControlType negative, InputControlType positive, InputControlType target, ulong updateTick)
        {
            float v = GetControl(positive).Value - GetControl(negative).Value;
            GetControl(target).UpdateWithValue(v, updateTick);
            return v;
        }
        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
