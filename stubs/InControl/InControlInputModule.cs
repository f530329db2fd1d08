// Stand-in for InControl's input module: move, submit and cancel come from the active device,
// pointer events from the mouse as the engine's StandaloneInputModule sends them.
using UnityEngine;
using UnityEngine.EventSystems;

namespace InControl
{
    public class InControlInputModule : StandaloneInputModule
    {
        public InputControlType SubmitButton = InputControlType.Action1;
        public InputControlType CancelButton = InputControlType.Action2;
        /// <summary>How far the direction must be pushed to move the selection.</summary>
        public float AnalogMoveThreshold = 0.5f;
        /// <summary>Seconds a held direction waits before it repeats, then between repeats.</summary>
        public float MoveRepeatFirstDuration = 0.8f;
        public float MoveRepeatDelayDuration = 0.1f;
        public bool AllowMouseInput = true;

        private MoveDirection lastMoveDirection = MoveDirection.None;
        private float nextMoveTime;

        private static InputDevice device { get { return InputManager.ActiveDevice; } }

        public override bool ShouldActivateModule()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            InputDevice d = device;
            return base.ShouldActivateModule()
                || d.GetControl(SubmitButton).WasPressed
                || d.GetControl(CancelButton).WasPressed
                || d.Direction.Value.magnitude > AnalogMoveThreshold;
        }

        public override void Process()
        {
            bool used = SendUpdateEventToSelectedObject();
            if (eventSystem.sendNavigationEvents)
            {
                if (!used)
                {
                    used |= sendDeviceMoveEvent();
                }
                if (!used)
                {
                    sendDeviceButtonEvents();
                }
            }
            if (AllowMouseInput && input.mousePresent)
            {
                ProcessMouseEvent();
            }
        }

        /// <summary>Sends a move when the direction is first pushed, again after MoveRepeatFirstDuration, then every MoveRepeatDelayDuration.</summary>
        private bool sendDeviceMoveEvent()
        {
            Vector2 v = device.Direction.Value;
            AxisEventData data = GetAxisEventData(v.x, v.y, AnalogMoveThreshold);
            if (data.moveDir == MoveDirection.None)
            {
                lastMoveDirection = MoveDirection.None;
                return false;
            }
            float time = Time.unscaledTime;
            bool fresh = data.moveDir != lastMoveDirection;
            if (!fresh && time < nextMoveTime)
            {
                return false;
            }
            nextMoveTime = time + (fresh ? MoveRepeatFirstDuration : MoveRepeatDelayDuration);
            lastMoveDirection = data.moveDir;
            if (eventSystem.currentSelectedGameObject == null)
            {
                return false;
            }
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.moveHandler);
            return data.used;
        }

        private bool sendDeviceButtonEvents()
        {
            if (eventSystem.currentSelectedGameObject == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            if (device.GetControl(SubmitButton).WasPressed)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            }
            if (device.GetControl(CancelButton).WasPressed)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }
            return data.used;
        }
    }
}
