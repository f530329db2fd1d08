// Stand-in for the engine's ScrollRect (plain: nothing is drawn; the normalized positions, scrolling,
// dragging, inertia and movement limits move the content's anchored position for real, measured from
// the content and viewport rects).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PointerStartLocalCursor;
        private Vector2 m_ContentStartPosition;
        private Rect m_ViewBounds;
        private Rect m_ContentBounds;
        private Rect m_PrevViewBounds;
        private Rect m_PrevContentBounds;
        private Vector2 m_PrevPosition;

        #region properties
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar != null)
                {
                    m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                }
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar != null && isActiveAndEnabled)
                {
                    m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
                }
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                }
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null && isActiveAndEnabled)
                {
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
                }
            }
        }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return getNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return getNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }
        #endregion

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        private void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
        private void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        #region bounds
        /// <summary>The view rect and the content's rect in the view's space; content smaller than the view counts as view-sized, grown around its pivot.</summary>
        protected void UpdateBounds()
        {
            RectTransform view = viewRect;
            m_ViewBounds = view == null ? new Rect() : view.rect;
            if (m_Content == null || view == null)
            {
                m_ContentBounds = new Rect();
                return;
            }
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Matrix4x4 toView = view.worldToLocalMatrix;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 corner in corners)
            {
                Vector3 p = toView.MultiplyPoint3x4(corner);
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = m_ViewBounds.size[axis] - (max[axis] - min[axis]);
                if (excess > 0f)
                {
                    float shift = excess * (m_Content.pivot[axis] - 0.5f);
                    float center = (min[axis] + max[axis]) * 0.5f - shift;
                    min[axis] = center - m_ViewBounds.size[axis] * 0.5f;
                    max[axis] = center + m_ViewBounds.size[axis] * 0.5f;
                }
            }
            m_ContentBounds = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        private float getNormalizedPosition(int axis)
        {
            UpdateBounds();
            float contentSize = m_ContentBounds.size[axis];
            float viewSize = m_ViewBounds.size[axis];
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
            {
                return m_ViewBounds.min[axis] > m_ContentBounds.min[axis] ? 1f : 0f;
            }
            return (m_ViewBounds.min[axis] - m_ContentBounds.min[axis]) / (contentSize - viewSize);
        }

        /// <summary>Moves the content so that the given share of its hidden length lies before the view along the axis.</summary>
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            UpdateBounds();
            float hiddenLength = m_ContentBounds.size[axis] - m_ViewBounds.size[axis];
            float contentMin = m_ViewBounds.min[axis] - value * hiddenLength;
            float move = contentMin - m_ContentBounds.min[axis];
            if (Mathf.Abs(move) > 0.01f)
            {
                Vector2 delta = Vector2.zero;
                delta[axis] = move;
                // The move is measured in the view's space and converted into the space of the
                // content's parent before it is added to the anchored position. Unity adds the
                // view-space distance to the content's localPosition unchanged. The two agree only
                // while the view and the content's parent share scale and rotation.
                m_Content.anchoredPosition += viewToContentParent(delta);
                m_Velocity[axis] = 0f;
                UpdateBounds();
            }
        }

        /// <summary>A move in the view's space as a move of the content's anchored position.</summary>
        private Vector2 viewToContentParent(Vector2 delta)
        {
            Vector3 world = viewRect.TransformVector(delta);
            Transform p = m_Content.parent;
            return p == null ? (Vector2)world : (Vector2)p.InverseTransformVector(world);
        }

        /// <summary>How far the content, moved by delta, must go back to stay within the view's limits.</summary>
        private Vector2 calculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted)
            {
                return offset;
            }
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !m_Horizontal : !m_Vertical)
                {
                    continue;
                }
                float min = m_ContentBounds.min[axis] + delta[axis];
                float max = m_ContentBounds.max[axis] + delta[axis];
                float minOffset = m_ViewBounds.min[axis] - min;
                float maxOffset = m_ViewBounds.max[axis] - max;
                if (minOffset < -0.001f)
                {
                    offset[axis] = minOffset;
                }
                else if (maxOffset > 0.001f)
                {
                    offset[axis] = maxOffset;
                }
            }
            return offset;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal)
            {
                position.x = current.x;
            }
            if (!m_Vertical)
            {
                position.y = current.y;
            }
            if (position != current)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
            }
        }
        #endregion

        #region events
        private static Camera cameraOf(PointerEventData eventData)
        {
            return eventData.pointerPressRaycast.module != null ? eventData.pointerPressRaycast.module.eventCamera : null;
        }

        private static float rubberDelta(float overStretching, float viewSize)
        {
            return (1f - 1f / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Mathf.Sign(overStretching);
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null)
            {
                return;
            }
            UpdateBounds();
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    delta.y = delta.x;
                }
                delta.x = 0f;
            }
            if (m_Horizontal && !m_Vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
                {
                    delta.x = delta.y;
                }
                delta.y = 0f;
            }
            Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            if (m_MovementType == MovementType.Clamped)
            {
                position += calculateOffset(position - m_Content.anchoredPosition);
            }
            SetContentAnchoredPosition(position);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                m_Velocity = Vector2.zero;
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            UpdateBounds();
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, cameraOf(eventData), out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                m_Dragging = false;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, cameraOf(eventData), out localCursor))
            {
                return;
            }
            UpdateBounds();
            // The pointer's move across the view is converted into the content parent's space
            // here. Unity adds the view-space move straight to the start position, so the results
            // differ once the view and the content's parent are scaled or rotated differently. For
            // example, with the content's parent at scale 2, a 10-unit drag moves the anchored
            // position 5 units here but 10 in Unity.
            Vector2 position = m_ContentStartPosition + viewToContentParent(localCursor - m_PointerStartLocalCursor);
            Vector2 offset = calculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                for (int axis = 0; axis < 2; axis++)
                {
                    if (offset[axis] != 0f)
                    {
                        position[axis] -= rubberDelta(offset[axis], m_ViewBounds.size[axis]);
                    }
                }
            }
            SetContentAnchoredPosition(position);
        }
        #endregion

        #region life cycle
        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            }
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        /// <summary>Inertia, the way back within the limits, the velocity while dragging, the scrollbars and onValueChanged once a frame.</summary>
        protected virtual void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            UpdateBounds();
            float deltaTime = Time.unscaledDeltaTime;
            Vector2 offset = calculateOffset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero) && deltaTime > 0f)
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        // The way back is linear in this stub: each frame covers the share
                        // deltaTime / elasticity of the remaining offset, or all of it when
                        // elasticity is zero or less, and the velocity is reset to zero. Unity
                        // eases the content back with Mathf.SmoothDamp over the elasticity time
                        // and keeps the damped speed as the velocity. For example, with elasticity
                        // 0.1 and deltaTime 0.02, this stub closes 20% of a 50-unit overshoot,
                        // which is 10 units, in one frame.
                        float step = m_Elasticity <= 0f ? 1f : Mathf.Clamp01(deltaTime / m_Elasticity);
                        position[axis] += offset[axis] * step;
                        m_Velocity[axis] = 0f;
                    }
                    else if (m_Inertia)
                    {
                        m_Velocity[axis] *= (float)Math.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity[axis]) < 1f)
                        {
                            m_Velocity[axis] = 0f;
                        }
                        position[axis] += m_Velocity[axis] * deltaTime;
                    }
                    else
                    {
                        m_Velocity[axis] = 0f;
                    }
                }
                if (m_MovementType == MovementType.Clamped)
                {
                    UpdateBounds();
                    position += calculateOffset(position - m_Content.anchoredPosition);
                }
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && deltaTime > 0f)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10f);
            }
            if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition)
            {
                updateScrollbars(offset);
                m_OnValueChanged.Invoke(normalizedPosition);
                m_PrevPosition = m_Content.anchoredPosition;
                m_PrevViewBounds = m_ViewBounds;
                m_PrevContentBounds = m_ContentBounds;
            }
        }

        private void updateScrollbars(Vector2 offset)
        {
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.size = m_ContentBounds.width > 0f ? Mathf.Clamp01((m_ViewBounds.width - Mathf.Abs(offset.x)) / m_ContentBounds.width) : 1f;
                m_HorizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.size = m_ContentBounds.height > 0f ? Mathf.Clamp01((m_ViewBounds.height - Mathf.Abs(offset.y)) / m_ContentBounds.height) : 1f;
                m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            }
        }
        #endregion
    }
}
