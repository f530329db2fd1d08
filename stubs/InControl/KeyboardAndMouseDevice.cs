// Stand-in for the keyboard and mouse as an InControl device (plain: reads the engine stand-in's Input).
// It is always attached and is the active device until a controller is used; the arrow keys work
// its DPad, Return its Action1 (submit) and Escape its Action2 (cancel).
using UnityEngine;

namespace InControl
{
    public class KeyboardAndMouseDevice : InputDevice
    {
        private Vector2 lastMousePosition;
        private bool hasMousePosition;

        public KeyboardAndMouseDevice() : base("Keyboard & Mouse", InputDeviceClass.Keyboard)
        {
        }

        /// <summary>How far the mouse moved since the last update, in pixels.</summary>
        public Vector2 MouseDelta { get; private set; }

        protected override void ReadControls()
        {
            Vector2 mouse = UnityEngine.Input.mousePosition;
            MouseDelta = hasMousePosition ? mouse - lastMousePosition : Vector2.zero;
            lastMousePosition = mouse;
            hasMousePosition = true;
            set(InputControlType.DPadUp, KeyCode.UpArrow);
            set(InputControlType.DPadDown, KeyCode.DownArrow);
            set(InputControlType.DPadLeft, KeyCode.LeftArrow);
            set(InputControlType.DPadRight, KeyCode.RightArrow);
            set(InputControlType.Action1, KeyCode.Return, KeyCode.KeypadEnter);
            set(InputControlType.Action2, KeyCode.Escape);
        }

        private void set(InputControlType control, params KeyCode[] keys)
        {
            bool pressed = false;
            foreach (KeyCode k in keys)
            {
                pressed |= UnityEngine.Input.GetKey(k);
            }
            SetControlValue(control, pressed);
        }

        protected override bool HadOtherInput()
        {
            return UnityEngine.Input.anyKeyDown || MouseDelta != Vector2.zero || UnityEngine.Input.mouseScrollDelta != Vector2.zero;
        }

        /// <summary>Forgets the last mouse position (after the engine was reset).</summary>
        internal void Forget()
        {
            hasMousePosition = false;
            MouseDelta = Vector2.zero;
            ClearInputState();
        }
    }
}
