// Stand-in for the engine's Slider and Scrollbar (plain: nothing is drawn; values are clamped and
// stepped, raise onValueChanged, follow move events along their axis and, for the Slider, the pointer).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private float clampValue(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? (float)Math.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = clampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        private bool horizontal { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; } }
        private bool reversed { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
        private float stepSize { get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; } }

        /// <summary>A move along the slider's axis changes the value by one step; across it, it navigates.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            float sign = 0f;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                case MoveDirection.Right:
                    if (horizontal && (eventData.moveDir == MoveDirection.Left ? FindSelectableOnLeft() : FindSelectableOnRight()) == null)
                    {
                        sign = eventData.moveDir == MoveDirection.Right ? 1f : -1f;
                    }
                    break;
                case MoveDirection.Up:
                case MoveDirection.Down:
                    if (!horizontal && (eventData.moveDir == MoveDirection.Up ? FindSelectableOnUp() : FindSelectableOnDown()) == null)
                    {
                        sign = eventData.moveDir == MoveDirection.Up ? 1f : -1f;
                    }
                    break;
            }
            if (sign == 0f)
            {
                base.OnMove(eventData);
                return;
            }
            Set(value + (reversed ? -sign : sign) * stepSize, true);
        }

        /// <summary>Sets the value from where the pointer is inside the slider's rect.</summary>
        private void updateDrag(PointerEventData eventData)
        {
            // Measures the pointer against the slider's own rect; the engine measures it against
            // the handle's or the fill's container rect and, when the press lands on the handle,
            // keeps the offset from where it was grabbed.
            RectTransform rt = transform as RectTransform;
            Camera cam = eventData.pointerPressRaycast.module != null ? eventData.pointerPressRaycast.module.eventCamera : null;
            Vector2 local;
            if (rt == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position, cam, out local))
            {
                return;
            }
            Rect r = rt.rect;
            int axis = horizontal ? 0 : 1;
            float size = r.size[axis];
            if (size <= 0f)
            {
                return;
            }
            float t = Mathf.Clamp01((local[axis] - r.min[axis]) / size);
            normalizedValue = reversed ? 1f - t : t;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                updateDrag(eventData);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                updateDrag(eventData);
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }

        public override Selectable FindSelectableOnLeft()
        {
            return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnLeft();
        }

        public override Selectable FindSelectableOnRight()
        {
            return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnRight();
        }

        public override Selectable FindSelectableOnUp()
        {
            return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnUp();
        }

        public override Selectable FindSelectableOnDown()
        {
            return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnDown();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

        /// <summary>0 or 1 for a free value; from 2 up to 11 the value snaps to that many steps.</summary>
        public int numberOfSteps
        {
            get { return m_NumberOfSteps; }
            set
            {
                // Clamps to 0..11 in code; the engine applies that range only in the inspector and
                // stores any number given to this setter.
                m_NumberOfSteps = Mathf.Clamp(value, 0, 11);
                Set(m_Value, true);
            }
        }

        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1)
                {
                    v = (float)Math.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                }
                return v;
            }
            set { Set(value, true); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool sendCallback)
        {
            float old = value;
            m_Value = Mathf.Clamp01(input);
            if (old == value)
            {
                return;
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(value);
            }
        }

        private bool horizontal { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; } }
        private bool reversed { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
        private float stepSize { get { return m_NumberOfSteps > 1 ? 1f / (m_NumberOfSteps - 1) : 0.1f; } }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            // Any move along the axis changes the value, even with an explicit neighbour that way;
            // the engine steps only when FindSelectableOnLeft, Right, Up or Down gives null, and
            // overrides those as Slider does.
            bool along = horizontal
                ? eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right
                : eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down;
            if (!along)
            {
                base.OnMove(eventData);
                return;
            }
            float sign = eventData.moveDir == MoveDirection.Right || eventData.moveDir == MoveDirection.Up ? 1f : -1f;
            Set(value + (reversed ? -sign : sign) * stepSize, true);
        }
    }
}
