// Stand-in for InControl's binding sources: keys, mouse and device controls an action reads
// (plain: keys and mouse from the engine stand-in's Input, controls from the device).
using System;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Unlike InControl's BindingSource, this stub has no Save or Load, so a binding cannot be
    /// written out or read back with its action set.
    /// </summary>
    public abstract class BindingSource : InputControlSource, IEquatable<BindingSource>
    {
        public abstract float GetValue(InputDevice inputDevice);
        public abstract string Name { get; }
        public abstract string DeviceName { get; }
        public abstract BindingSourceType BindingSourceType { get; }
        public abstract bool Equals(BindingSource other);

        public PlayerAction BoundTo { get; internal set; }

        public virtual bool GetState(InputDevice inputDevice)
        {
            return GetValue(inputDevice) != 0f;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BindingSource);
        }

        public override int GetHashCode()
        {
            return BindingSourceType.GetHashCode() ^ Name.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class KeyBindingSource : BindingSource
    {
        public KeyBindingSource(KeyCombo keyCombo)
        {
            Control = keyCombo;
        }

        public KeyBindingSource(params Key[] keys) : this(new KeyCombo(keys))
        {
        }

        public KeyCombo Control { get; private set; }
        public override string Name { get { return Control.ToString(); } }
        public override string DeviceName { get { return "Keyboard"; } }
        public override BindingSourceType BindingSourceType { get { return BindingSourceType.KeyBindingSource; } }

        public override float GetValue(InputDevice inputDevice)
        {
            return Control.IsPressed ? 1f : 0f;
        }

        public override bool Equals(BindingSource other)
        {
            KeyBindingSource o = other as KeyBindingSource;
            return o != null && o.Control == Control;
        }
    }

    public class MouseBindingSource : BindingSource
    {
        /// <summary>Action value for one pixel of mouse movement (x, y) and one step of the wheel (z).</summary>
        public static float ScaleX = 0.05f;
        public static float ScaleY = 0.05f;
        public static float ScaleZ = 1f;

        public MouseBindingSource(Mouse mouseControl)
        {
            Control = mouseControl;
        }

        public Mouse Control { get; private set; }
        public override string Name { get { return Control.ToString(); } }
        public override string DeviceName { get { return "Mouse"; } }
        public override BindingSourceType BindingSourceType { get { return BindingSourceType.MouseBindingSource; } }

        public override float GetValue(InputDevice inputDevice)
        {
            Vector2 delta = InputManager.KeyboardAndMouse.MouseDelta;
            float wheel = UnityEngine.Input.mouseScrollDelta.y;
            switch (Control)
            {
                case Mouse.LeftButton: return button(0);
                case Mouse.RightButton: return button(1);
                case Mouse.MiddleButton: return button(2);
                case Mouse.Button4: return button(3);
                case Mouse.Button5: return button(4);
                case Mouse.Button6: return button(5);
                case Mouse.Button7: return button(6);
                case Mouse.NegativeX: return Mathf.Max(0f, -delta.x * ScaleX);
                case Mouse.PositiveX: return Mathf.Max(0f, delta.x * ScaleX);
                case Mouse.NegativeY: return Mathf.Max(0f, -delta.y * ScaleY);
                case Mouse.PositiveY: return Mathf.Max(0f, delta.y * ScaleY);
                case Mouse.PositiveScrollWheel: return Mathf.Max(0f, wheel * ScaleZ);
                case Mouse.NegativeScrollWheel: return Mathf.Max(0f, -wheel * ScaleZ);
            }
            return 0f;
        }

        private static float button(int index)
        {
            return UnityEngine.Input.GetMouseButton(index) ? 1f : 0f;
        }

        public override bool Equals(BindingSource other)
        {
            MouseBindingSource o = other as MouseBindingSource;
            return o != null && o.Control == Control;
        }
    }

    public class DeviceBindingSource : BindingSource
    {
        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public InputControlType Control { get; private set; }
        public override string Name { get { return Control.ToString(); } }
        public override string DeviceName { get { return "Controller"; } }
        public override BindingSourceType BindingSourceType { get { return BindingSourceType.DeviceBindingSource; } }

        public override float GetValue(InputDevice inputDevice)
        {
            return inputDevice == null ? 0f : inputDevice.GetControl(Control).Value;
        }

        public override bool Equals(BindingSource other)
        {
            DeviceBindingSource o = other as DeviceBindingSource;
            return o != null && o.Control == Control;
        }
    }

    /// <summary>Options for listening for a new binding (no field is read here).</summary>
    public class BindingListenOptions
    {
    }
}
