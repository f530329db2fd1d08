// Stand-in for the engine's input modules: BaseInput, BaseInputModule, PointerInputModule and
// StandaloneInputModule (plain: devices are read only through Input; move/submit/cancel go from the
// axes and buttons to the selection, pointer events from the mouse to what the raycasters hit).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition { get { return Input.mousePosition; } }
        public virtual Vector2 mouseScrollDelta { get { return Input.mouseScrollDelta; } }
        public virtual bool mousePresent { get { return Input.mousePresent; } }
        public virtual bool touchSupported { get { return Input.touchSupported; } }
        public virtual int touchCount { get { return Input.touchCount; } }
        public virtual string compositionString { get { return Input.compositionString; } }

        public virtual bool GetMouseButtonDown(int button) { return Input.GetMouseButtonDown(button); }
        public virtual bool GetMouseButtonUp(int button) { return Input.GetMouseButtonUp(button); }
        public virtual bool GetMouseButton(int button) { return Input.GetMouseButton(button); }
        public virtual Touch GetTouch(int index) { return Input.GetTouch(index); }
        public virtual float GetAxisRaw(string axisName) { return Input.GetAxisRaw(axisName); }
        public virtual bool GetButtonDown(string buttonName) { return Input.GetButtonDown(buttonName); }
    }

    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        protected BaseInput m_InputOverride;

        private AxisEventData m_AxisEventData;
        private EventSystem m_EventSystem;
        private BaseEventData m_BaseEventData;
        private BaseInput m_DefaultInput;

        public BaseInput input
        {
            get
            {
                if (m_InputOverride != null)
                {
                    return m_InputOverride;
                }
                if (m_DefaultInput == null)
                {
                    foreach (BaseInput i in GetComponents<BaseInput>())
                    {
                        if (i.GetType() == typeof(BaseInput))
                        {
                            m_DefaultInput = i;
                            break;
                        }
                    }
                    if (m_DefaultInput == null)
                    {
                        m_DefaultInput = gameObject.AddComponent<BaseInput>();
                    }
                }
                return m_DefaultInput;
            }
        }

        public BaseInput inputOverride { get { return m_InputOverride; } set { m_InputOverride = value; } }

        protected EventSystem eventSystem
        {
            get
            {
                if (m_EventSystem == null)
                {
                    m_EventSystem = GetComponent<EventSystem>();
                }
                return m_EventSystem;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystem = GetComponent<EventSystem>();
            if (m_EventSystem != null)
            {
                m_EventSystem.UpdateModules();
            }
        }

        protected override void OnDisable()
        {
            if (m_EventSystem != null)
            {
                m_EventSystem.UpdateModules();
            }
            base.OnDisable();
        }

        public abstract void Process();

        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
        public virtual void DeactivateModule() { }
        public virtual void ActivateModule() { }
        public virtual void UpdateModule() { }
        public virtual bool IsModuleSupported() { return true; }
        public virtual bool IsPointerOverGameObject(int pointerId) { return false; }

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (RaycastResult r in candidates)
            {
                if (r.gameObject != null)
                {
                    return r;
                }
            }
            return new RaycastResult();
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y)
        {
            return DetermineMoveDirection(x, y, 0.6f);
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone)
            {
                return MoveDirection.None;
            }
            if (Mathf.Abs(x) > Mathf.Abs(y))
            {
                return x > 0f ? MoveDirection.Right : MoveDirection.Left;
            }
            return y > 0f ? MoveDirection.Up : MoveDirection.Down;
        }

        /// <summary>The lowest object that is g1 or a parent of it and also g2 or a parent of it.</summary>
        protected static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null)
            {
                return null;
            }
            for (Transform t1 = g1.transform; t1 != null; t1 = t1.parent)
            {
                for (Transform t2 = g2.transform; t2 != null; t2 = t2.parent)
                {
                    if (t1 == t2)
                    {
                        return t1.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>Sends exit to the objects the pointer left and enter to those it entered, up to their common parent.</summary>
        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
        {
            if (newEnterTarget == null || currentPointerData.pointerEnter == null)
            {
                foreach (GameObject hovered in currentPointerData.hovered.ToArray())
                {
                    ExecuteEvents.Execute(hovered, currentPointerData, ExecuteEvents.pointerExitHandler);
                }
                currentPointerData.hovered.Clear();
                if (newEnterTarget == null)
                {
                    currentPointerData.pointerEnter = null;
                    return;
                }
            }
            if (currentPointerData.pointerEnter == newEnterTarget && newEnterTarget != null)
            {
                return;
            }
            GameObject commonRoot = FindCommonRoot(currentPointerData.pointerEnter, newEnterTarget);
            if (currentPointerData.pointerEnter != null)
            {
                for (Transform t = currentPointerData.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (commonRoot != null && commonRoot.transform == t)
                    {
                        break;
                    }
                    ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerExitHandler);
                    currentPointerData.hovered.Remove(t.gameObject);
                }
            }
            currentPointerData.pointerEnter = newEnterTarget;
            if (newEnterTarget != null)
            {
                for (Transform t = newEnterTarget.transform; t != null && t.gameObject != commonRoot; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
                    currentPointerData.hovered.Add(t.gameObject);
                }
            }
        }

        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            if (m_AxisEventData == null)
            {
                m_AxisEventData = new AxisEventData(eventSystem);
            }
            m_AxisEventData.Reset();
            m_AxisEventData.moveVector = new Vector2(x, y);
            m_AxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
            return m_AxisEventData;
        }

        protected virtual BaseEventData GetBaseEventData()
        {
            if (m_BaseEventData == null)
            {
                m_BaseEventData = new BaseEventData(eventSystem);
            }
            m_BaseEventData.Reset();
            return m_BaseEventData;
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;
        public const int kFakeTouchesId = -4;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        private readonly MouseState m_MouseState = new MouseState();

        protected class ButtonState
        {
            public PointerEventData.InputButton button { get; set; }
            public MouseButtonEventData eventData { get; set; }
        }

        protected class MouseState
        {
            private readonly List<ButtonState> m_TrackedButtons = new List<ButtonState>();

            public ButtonState GetButtonState(PointerEventData.InputButton button)
            {
                ButtonState state = m_TrackedButtons.Find(b => b.button == button);
                if (state == null)
                {
                    state = new ButtonState { button = button, eventData = new MouseButtonEventData() };
                    m_TrackedButtons.Add(state);
                }
                return state;
            }

            public void SetButtonState(PointerEventData.InputButton button, PointerEventData.FramePressState stateForMouseButton, PointerEventData data)
            {
                ButtonState state = GetButtonState(button);
                state.eventData.buttonState = stateForMouseButton;
                state.eventData.buttonData = data;
            }

            public bool AnyPressesThisFrame()
            {
                return m_TrackedButtons.Exists(b => b.eventData.PressedThisFrame());
            }

            public bool AnyReleasesThisFrame()
            {
                return m_TrackedButtons.Exists(b => b.eventData.ReleasedThisFrame());
            }
        }

        public class MouseButtonEventData
        {
            public PointerEventData.FramePressState buttonState;
            public PointerEventData buttonData;

            public bool PressedThisFrame()
            {
                return buttonState == PointerEventData.FramePressState.Pressed || buttonState == PointerEventData.FramePressState.PressedAndReleased;
            }

            public bool ReleasedThisFrame()
            {
                return buttonState == PointerEventData.FramePressState.Released || buttonState == PointerEventData.FramePressState.PressedAndReleased;
            }
        }

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem) { pointerId = id };
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        protected void RemovePointerData(PointerEventData data)
        {
            m_PointerData.Remove(data.pointerId);
        }

        protected PointerEventData GetLastPointerEventData(int id)
        {
            PointerEventData data;
            GetPointerData(id, out data, false);
            return data;
        }

        protected PointerEventData.FramePressState StateForMouseButton(int buttonId)
        {
            bool pressed = input.GetMouseButtonDown(buttonId);
            bool released = input.GetMouseButtonUp(buttonId);
            if (pressed && released)
            {
                return PointerEventData.FramePressState.PressedAndReleased;
            }
            if (pressed)
            {
                return PointerEventData.FramePressState.Pressed;
            }
            return released ? PointerEventData.FramePressState.Released : PointerEventData.FramePressState.NotChanged;
        }

        protected virtual MouseState GetMousePointerEventData()
        {
            return GetMousePointerEventData(0);
        }

        /// <summary>Pointer data of the three mouse buttons at the mouse position, with this frame's raycast and press states.</summary>
        protected virtual MouseState GetMousePointerEventData(int id)
        {
            PointerEventData leftData;
            bool created = GetPointerData(kMouseLeftId, out leftData, true);
            leftData.Reset();
            // Unity reports position (-1, -1) and a zero delta while Cursor.lockState is Locked;
            // this stub always uses the mouse position.
            Vector2 pos = input.mousePosition;
            if (created)
            {
                leftData.position = pos;
            }
            leftData.delta = pos - leftData.position;
            leftData.position = pos;
            leftData.scrollDelta = input.mouseScrollDelta;
            leftData.button = PointerEventData.InputButton.Left;
            eventSystem.RaycastAll(leftData, m_RaycastResultCache);
            leftData.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();

            PointerEventData rightData = copyPointer(kMouseRightId, leftData, PointerEventData.InputButton.Right);
            PointerEventData middleData = copyPointer(kMouseMiddleId, leftData, PointerEventData.InputButton.Middle);
            m_MouseState.SetButtonState(PointerEventData.InputButton.Left, StateForMouseButton(0), leftData);
            m_MouseState.SetButtonState(PointerEventData.InputButton.Right, StateForMouseButton(1), rightData);
            m_MouseState.SetButtonState(PointerEventData.InputButton.Middle, StateForMouseButton(2), middleData);
            return m_MouseState;
        }

        private PointerEventData copyPointer(int id, PointerEventData from, PointerEventData.InputButton button)
        {
            PointerEventData data;
            GetPointerData(id, out data, true);
            data.Reset();
            data.position = from.position;
            data.delta = from.delta;
            data.scrollDelta = from.scrollDelta;
            data.pointerCurrentRaycast = from.pointerCurrentRaycast;
            data.pointerEnter = from.pointerEnter;
            data.button = button;
            return data;
        }

        protected virtual void ProcessMove(PointerEventData pointerEvent)
        {
            // Unity passes null instead of the raycast hit while the cursor is locked, so exits
            // are sent; here hovering follows the raycast whatever Cursor.lockState is.
            HandlePointerExitAndEnter(pointerEvent, pointerEvent.pointerCurrentRaycast.gameObject);
        }

        private static bool shouldStartDrag(Vector2 pressPos, Vector2 currentPos, float threshold, bool useDragThreshold)
        {
            return !useDragThreshold || (pressPos - currentPos).sqrMagnitude >= threshold * threshold;
        }

        protected virtual void ProcessDrag(PointerEventData pointerEvent)
        {
            // Unity also returns here while Cursor.lockState is Locked; this stub keeps dragging
            // with a locked cursor.
            if (!pointerEvent.IsPointerMoving() || pointerEvent.pointerDrag == null)
            {
                return;
            }
            if (!pointerEvent.dragging && shouldStartDrag(pointerEvent.pressPosition, pointerEvent.position, eventSystem.pixelDragThreshold, pointerEvent.useDragThreshold))
            {
                ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.beginDragHandler);
                pointerEvent.dragging = true;
            }
            if (pointerEvent.dragging)
            {
                if (pointerEvent.pointerPress != pointerEvent.pointerDrag)
                {
                    ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);
                    pointerEvent.eligibleForClick = false;
                    pointerEvent.pointerPress = null;
                    pointerEvent.rawPointerPress = null;
                }
                ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.dragHandler);
            }
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData last = GetLastPointerEventData(pointerId);
            return last != null && last.pointerEnter != null;
        }

        protected void ClearSelection()
        {
            BaseEventData baseEventData = GetBaseEventData();
            foreach (PointerEventData pointer in m_PointerData.Values)
            {
                HandlePointerExitAndEnter(pointer, null);
            }
            m_PointerData.Clear();
            eventSystem.SetSelectedGameObject(null, baseEventData);
        }

        /// <summary>A press on something that cannot be selected clears the selection.</summary>
        protected void DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
        {
            GameObject selectHandlerGO = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
            if (selectHandlerGO != eventSystem.currentSelectedGameObject)
            {
                eventSystem.SetSelectedGameObject(null, pointerEvent);
            }
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        [SerializeField] private string m_HorizontalAxis = "Horizontal";
        [SerializeField] private string m_VerticalAxis = "Vertical";
        [SerializeField] private string m_SubmitButton = "Submit";
        [SerializeField] private string m_CancelButton = "Cancel";
        [SerializeField] private float m_InputActionsPerSecond = 10f;
        [SerializeField] private float m_RepeatDelay = 0.5f;
        [SerializeField] private bool m_ForceModuleActive;

        private float m_PrevActionTime;
        private Vector2 m_LastMoveVector;
        private int m_ConsecutiveMoveCount;
        private Vector2 m_LastMousePosition;
        private Vector2 m_MousePosition;

        public string horizontalAxis { get { return m_HorizontalAxis; } set { m_HorizontalAxis = value; } }
        public string verticalAxis { get { return m_VerticalAxis; } set { m_VerticalAxis = value; } }
        public string submitButton { get { return m_SubmitButton; } set { m_SubmitButton = value; } }
        public string cancelButton { get { return m_CancelButton; } set { m_CancelButton = value; } }
        public float inputActionsPerSecond { get { return m_InputActionsPerSecond; } set { m_InputActionsPerSecond = value; } }
        public float repeatDelay { get { return m_RepeatDelay; } set { m_RepeatDelay = value; } }
        public bool forceModuleActive { get { return m_ForceModuleActive; } set { m_ForceModuleActive = value; } }

        public override void UpdateModule()
        {
            m_LastMousePosition = m_MousePosition;
            m_MousePosition = input.mousePosition;
        }

        public override bool IsModuleSupported()
        {
            // Unity also counts input.touchSupported, so a touch-only device without a mouse
            // supports the module there but not here.
            return m_ForceModuleActive || input.mousePresent;
        }

        public override bool ShouldActivateModule()
        {
            if (!base.ShouldActivateModule())
            {
                return false;
            }
            // Unity also activates the module whenever input.touchCount is above zero; touches
            // never activate it here.
            return m_ForceModuleActive
                || input.GetButtonDown(m_SubmitButton)
                || input.GetButtonDown(m_CancelButton)
                || !Mathf.Approximately(input.GetAxisRaw(m_HorizontalAxis), 0f)
                || !Mathf.Approximately(input.GetAxisRaw(m_VerticalAxis), 0f)
                || (m_MousePosition - m_LastMousePosition).sqrMagnitude > 0f
                || input.GetMouseButtonDown(0);
        }

        public override void ActivateModule()
        {
            base.ActivateModule();
            m_MousePosition = input.mousePosition;
            m_LastMousePosition = m_MousePosition;
            GameObject toSelect = eventSystem.currentSelectedGameObject;
            if (toSelect == null)
            {
                toSelect = eventSystem.firstSelectedGameObject;
            }
            eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            ClearSelection();
        }

        public override void Process()
        {
            // Unity also skips processing while the event system lacks application focus and
            // ShouldIgnoreEventsOnNoFocus holds; this stub always processes.
            bool usedEvent = SendUpdateEventToSelectedObject();
            if (eventSystem.sendNavigationEvents)
            {
                if (!usedEvent)
                {
                    usedEvent |= SendMoveEventToSelectedObject();
                }
                if (!usedEvent)
                {
                    SendSubmitEventToSelectedObject();
                }
            }
            // Unity handles touches first and reads the mouse only when no touch was processed;
            // this stub never handles touches.
            if (input.mousePresent)
            {
                ProcessMouseEvent();
            }
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            if (input.GetButtonDown(m_SubmitButton))
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);
            }
            if (input.GetButtonDown(m_CancelButton))
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            }
            return data.used;
        }

        private Vector2 getRawMoveVector()
        {
            Vector2 move = new Vector2(input.GetAxisRaw(m_HorizontalAxis), input.GetAxisRaw(m_VerticalAxis));
            if (input.GetButtonDown(m_HorizontalAxis) && move.x != 0f)
            {
                move.x = Mathf.Sign(move.x);
            }
            if (input.GetButtonDown(m_VerticalAxis) && move.y != 0f)
            {
                move.y = Mathf.Sign(move.y);
            }
            return move;
        }

        /// <summary>Sends a move at the first press of the axis, then after repeatDelay, then inputActionsPerSecond times a second.</summary>
        protected bool SendMoveEventToSelectedObject()
        {
            float time = Time.unscaledTime;
            Vector2 movement = getRawMoveVector();
            if (Mathf.Approximately(movement.x, 0f) && Mathf.Approximately(movement.y, 0f))
            {
                m_ConsecutiveMoveCount = 0;
                return false;
            }
            bool similarDir = Vector2.Dot(movement, m_LastMoveVector) > 0f;
            bool allow = input.GetButtonDown(m_HorizontalAxis) || input.GetButtonDown(m_VerticalAxis);
            if (!allow)
            {
                if (similarDir && m_ConsecutiveMoveCount == 1)
                {
                    allow = time > m_PrevActionTime + m_RepeatDelay;
                }
                else
                {
                    allow = time > m_PrevActionTime + 1f / m_InputActionsPerSecond;
                }
            }
            if (!allow)
            {
                return false;
            }
            AxisEventData axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
            if (axisEventData.moveDir != MoveDirection.None)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
                if (!similarDir)
                {
                    m_ConsecutiveMoveCount = 0;
                }
                m_ConsecutiveMoveCount++;
                m_PrevActionTime = time;
                m_LastMoveVector = movement;
            }
            else
            {
                m_ConsecutiveMoveCount = 0;
            }
            return axisEventData.used;
        }

        protected bool SendUpdateEventToSelectedObject()
        {
            if (eventSystem.currentSelectedGameObject == null)
            {
                return false;
            }
            BaseEventData data = GetBaseEventData();
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        protected void ProcessMouseEvent()
        {
            ProcessMouseEvent(0);
        }

        protected void ProcessMouseEvent(int id)
        {
            MouseState mouseData = GetMousePointerEventData(id);
            MouseButtonEventData left = mouseData.GetButtonState(PointerEventData.InputButton.Left).eventData;
            ProcessMousePress(left);
            ProcessMove(left.buttonData);
            ProcessDrag(left.buttonData);
            foreach (PointerEventData.InputButton button in new[] { PointerEventData.InputButton.Right, PointerEventData.InputButton.Middle })
            {
                MouseButtonEventData other = mouseData.GetButtonState(button).eventData;
                ProcessMousePress(other);
                ProcessDrag(other.buttonData);
            }
            if (!Mathf.Approximately(left.buttonData.scrollDelta.sqrMagnitude, 0f))
            {
                GameObject scrollHandler = ExecuteEvents.GetEventHandler<IScrollHandler>(left.buttonData.pointerCurrentRaycast.gameObject);
                ExecuteEvents.ExecuteHierarchy(scrollHandler, left.buttonData, ExecuteEvents.scrollHandler);
            }
        }

        /// <summary>Press: down, selection, click counting and drag start; release: up, click or drop, end of drag.</summary>
        protected void ProcessMousePress(MouseButtonEventData data)
        {
            PointerEventData pointerEvent = data.buttonData;
            GameObject currentOverGo = pointerEvent.pointerCurrentRaycast.gameObject;
            if (data.PressedThisFrame())
            {
                pointerEvent.eligibleForClick = true;
                pointerEvent.delta = Vector2.zero;
                pointerEvent.dragging = false;
                pointerEvent.useDragThreshold = true;
                pointerEvent.pressPosition = pointerEvent.position;
                pointerEvent.pointerPressRaycast = pointerEvent.pointerCurrentRaycast;
                DeselectIfSelectionChanged(currentOverGo, pointerEvent);
                GameObject newPressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, pointerEvent, ExecuteEvents.pointerDownHandler);
                if (newPressed == null)
                {
                    newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                }
                float time = Time.unscaledTime;
                if (newPressed == pointerEvent.lastPress && time - pointerEvent.clickTime < 0.3f)
                {
                    pointerEvent.clickCount++;
                }
                else
                {
                    pointerEvent.clickCount = 1;
                }
                pointerEvent.clickTime = time;
                pointerEvent.pointerPress = newPressed;
                pointerEvent.rawPointerPress = currentOverGo;
                pointerEvent.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);
                if (pointerEvent.pointerDrag != null)
                {
                    ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.initializePotentialDrag);
                }
            }
            if (data.ReleasedThisFrame())
            {
                ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerUpHandler);
                GameObject pointerUpHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                if (pointerEvent.pointerPress == pointerUpHandler && pointerEvent.eligibleForClick)
                {
                    ExecuteEvents.Execute(pointerEvent.pointerPress, pointerEvent, ExecuteEvents.pointerClickHandler);
                }
                else if (pointerEvent.pointerDrag != null && pointerEvent.dragging)
                {
                    ExecuteEvents.ExecuteHierarchy(currentOverGo, pointerEvent, ExecuteEvents.dropHandler);
                }
                pointerEvent.eligibleForClick = false;
                pointerEvent.pointerPress = null;
                pointerEvent.rawPointerPress = null;
                if (pointerEvent.pointerDrag != null && pointerEvent.dragging)
                {
                    ExecuteEvents.Execute(pointerEvent.pointerDrag, pointerEvent, ExecuteEvents.endDragHandler);
                }
                pointerEvent.dragging = false;
                pointerEvent.pointerDrag = null;
                if (currentOverGo != pointerEvent.pointerEnter)
                {
                    HandlePointerExitAndEnter(pointerEvent, null);
                    HandlePointerExitAndEnter(pointerEvent, currentOverGo);
                }
            }
        }
    }
}
