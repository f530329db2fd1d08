// Stand-in for the engine's Canvas, CanvasGroup, RectOffset, TextAnchor and the screen-point helpers
// of RectTransformUtility (plain: nothing is drawn; a root screen-space canvas keeps its
// RectTransform the size of the screen, its lower left corner at the world origin).
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left;
        [SerializeField] private int m_Right;
        [SerializeField] private int m_Top;
        [SerializeField] private int m_Bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left;
            m_Right = right;
            m_Top = top;
            m_Bottom = bottom;
        }

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }

        public override string ToString()
        {
            return "RectOffset (l:" + m_Left + " r:" + m_Right + " t:" + m_Top + " b:" + m_Bottom + ")";
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_PlaneDistance = 100f;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private float m_ScaleFactor = 1f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; driveRect(); }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; driveRect(); }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set { m_PlaneDistance = value; driveRect(); }
        }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; driveRect(); }
        }

        public bool isRootCanvas { get { return rootCanvas == this; } }

        /// <summary>The top-most Canvas among this one and its parents.</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        /// <summary>
        /// Does nothing in this stub. In Unity it forces every canvas to update its content
        /// straight away.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }

        private void OnEnable()
        {
            driveRect();
        }

        private void LateUpdate()
        {
            driveRect();
        }

        /// <summary>A root screen-space canvas covers the screen: size screen/scaleFactor, scaled by scaleFactor.</summary>
        private void driveRect()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas)
            {
                return;
            }
            float s = m_ScaleFactor <= 0f ? 1f : m_ScaleFactor;
            Vector2 size = new Vector2(Screen.width / s, Screen.height / s);
            if (rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.zero)
            {
                rt.anchorMin = Vector2.zero;
                rt.anchorMax = Vector2.zero;
            }
            if (rt.pivot != new Vector2(0.5f, 0.5f))
            {
                rt.pivot = new Vector2(0.5f, 0.5f);
            }
            if (rt.sizeDelta != size)
            {
                rt.sizeDelta = size;
            }
            if (rt.localScale != new Vector3(s, s, s))
            {
                rt.localScale = new Vector3(s, s, s);
            }
            // In ScreenSpaceCamera mode with a camera set, this stub still gives the rect the
            // screen size and the scaleFactor scale, but it leaves position and rotation as they
            // are and never reads planeDistance. Unity places such a canvas planeDistance in front
            // of the camera, facing it.
            if (m_RenderMode == RenderMode.ScreenSpaceOverlay || m_Camera == null)
            {
                Vector3 center = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                if (rt.localPosition != center || rt.localRotation != Quaternion.identity)
                {
                    rt.localPosition = center;
                    rt.localRotation = Quaternion.identity;
                }
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        /// <summary>Whether the groups on this object and up its parents let the object be interacted with (which: true) or hit by raycasts (which: false).</summary>
        internal static bool Allows(GameObject go, bool interaction)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool ignoreParents = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled)
                    {
                        continue;
                    }
                    if (!(interaction ? g.interactable : g.blocksRaycasts))
                    {
                        return false;
                    }
                    ignoreParents |= g.ignoreParentGroups;
                }
                if (ignoreParents)
                {
                    return true;
                }
            }
            return true;
        }
    }

    public static partial class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            return screenToLocal(rect, screenPoint, cam == null ? (Ray?)null : cam.ScreenPointToRay(screenPoint), out localPoint);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }
    }
}
