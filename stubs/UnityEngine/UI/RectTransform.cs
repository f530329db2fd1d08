// Stand-in for the engine's RectTransform and RectTransformUtility (plain: no drawing; the rect,
// anchors, pivot and anchored position are real and kept consistent with the Transform's localPosition).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        All = -1,
        AnchoredPositionX = 2,
        AnchoredPositionY = 4,
        AnchoredPositionZ = 8,
        Rotation = 16,
        ScaleX = 32,
        ScaleY = 64,
        ScaleZ = 128,
        AnchorMinX = 256,
        AnchorMinY = 512,
        AnchorMaxX = 1024,
        AnchorMaxY = 2048,
        SizeDeltaX = 4096,
        SizeDeltaY = 8192,
        PivotX = 16384,
        PivotY = 32768,
        AnchoredPosition = AnchoredPositionX | AnchoredPositionY,
        AnchoredPosition3D = AnchoredPositionX | AnchoredPositionY | AnchoredPositionZ,
        Scale = ScaleX | ScaleY | ScaleZ,
        AnchorMin = AnchorMinX | AnchorMinY,
        AnchorMax = AnchorMaxX | AnchorMaxY,
        Anchors = AnchorMin | AnchorMax,
        SizeDelta = SizeDeltaX | SizeDeltaY,
        Pivot = PivotX | PivotY
    }

    /// <summary>Records which layout component drives which properties; the stand-in keeps no lock on them.</summary>
    public struct DrivenRectTransformTracker
    {
        /// <summary>
        /// Add stores nothing and Clear has nothing to clear, so no driver or driven property is
        /// ever kept. In Unity, the editor uses this tracker to show the driven properties of a
        /// RectTransform as not editable in the inspector.
        /// </summary>
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
        }

        public void Clear()
        {
        }
    }

    /// <summary>
    /// A Transform with a rectangle. The anchored position is the pivot's offset from the anchor
    /// reference point (the anchors interpolated by the pivot inside the parent's rect); a root, or a
    /// child of a plain Transform, measures it from the parent's origin and its size is sizeDelta.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_AnchoredPosition;
        // The reference point that m_AnchoredPosition was last measured from, in the parent's space.
        [SerializeField, HideInInspector] private Vector2 m_Reference;

        #region rect
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta;
                RectTransform p = parent as RectTransform;
                if (p != null)
                {
                    Rect pr = p.rect;
                    size += mul(pr.size, m_AnchorMax - m_AnchorMin);
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { reshape(() => m_AnchorMin = value); }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { reshape(() => m_AnchorMax = value); }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { reshape(() => m_Pivot = value); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { reshape(() => m_SizeDelta = value); }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                sync();
                return m_AnchoredPosition;
            }
            set
            {
                sync();
                m_AnchoredPosition = value;
                Vector3 lp = localPosition;
                localPosition = new Vector3(m_Reference.x + value.x, m_Reference.y + value.y, lp.z);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - mul(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                reshape(() =>
                {
                    m_SizeDelta -= offset;
                    m_AnchoredPosition += mul(offset, Vector2.one - m_Pivot);
                });
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + mul(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                reshape(() =>
                {
                    m_SizeDelta += offset;
                    m_AnchoredPosition += mul(offset, m_Pivot);
                });
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            RectTransform p = parent as RectTransform;
            float parentSize = p == null ? 0f : p.rect.size[i];
            reshape(() => m_SizeDelta[i] = size - parentSize * (m_AnchorMax[i] - m_AnchorMin[i]));
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool fromEnd = edge == Edge.Top || edge == Edge.Right;
            reshape(() =>
            {
                float anchor = fromEnd ? 1f : 0f;
                m_AnchorMin[i] = anchor;
                m_AnchorMax[i] = anchor;
                m_SizeDelta[i] = size;
                m_AnchoredPosition[i] = fromEnd ? -inset - size * (1f - m_Pivot[i]) : inset + size * m_Pivot[i];
            });
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            Matrix4x4 m = localToWorldMatrix;
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = m.MultiplyPoint3x4(fourCornersArray[i]);
            }
        }

        public void ForceUpdateRectTransforms()
        {
            foreach (RectTransform t in subtree())
            {
                t.sync();
            }
        }
        #endregion

        #region consistency
        private static Vector2 mul(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        private Vector2 anchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            Vector2 a = m_AnchorMin + mul(m_AnchorMax - m_AnchorMin, m_Pivot);
            return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
        }

        /// <summary>
        /// Reconciles the anchored position with localPosition: a move through the Transform changes the
        /// anchored position; a new anchor reference (parent resized, anchors or pivot changed, new
        /// parent without keeping the world position) keeps it and moves localPosition.
        /// </summary>
        private void sync()
        {
            Vector2 reference = anchorReference();
            Vector3 lp = localPosition;
            Vector2 expected = m_Reference + m_AnchoredPosition;
            if (lp.x != expected.x || lp.y != expected.y)
            {
                m_AnchoredPosition = new Vector2(lp.x - reference.x, lp.y - reference.y);
            }
            else if (reference.x != m_Reference.x || reference.y != m_Reference.y)
            {
                localPosition = new Vector3(reference.x + m_AnchoredPosition.x, reference.y + m_AnchoredPosition.y, lp.z);
            }
            m_Reference = reference;
        }

        /// <summary>This and the RectTransforms below it, parents before children.</summary>
        private List<RectTransform> subtree()
        {
            List<RectTransform> list = new List<RectTransform>();
            collect(this, list);
            return list;
        }

        private static void collect(RectTransform t, List<RectTransform> list)
        {
            list.Add(t);
            foreach (Transform c in t.children)
            {
                RectTransform rc = c as RectTransform;
                if (rc != null)
                {
                    collect(rc, list);
                }
            }
        }

        /// <summary>Applies a change of anchors, pivot or size, keeping every anchored position below, and reports new dimensions.</summary>
        private void reshape(Action change)
        {
            List<RectTransform> tree = subtree();
            Rect[] before = new Rect[tree.Count];
            for (int i = 0; i < tree.Count; i++)
            {
                tree[i].sync();
                before[i] = tree[i].rect;
            }
            change();
            Vector3 lp = localPosition;
            localPosition = new Vector3(m_Reference.x + m_AnchoredPosition.x, m_Reference.y + m_AnchoredPosition.y, lp.z);
            for (int i = 0; i < tree.Count; i++)
            {
                tree[i].sync();
            }
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].rect.size != before[i].size)
                {
                    tree[i].dimensionsChanged();
                }
            }
        }

        private void dimensionsChanged()
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>())
            {
                if (m.awoken && m.isActiveAndEnabled)
                {
                    Messages.Send(m, "OnRectTransformDimensionsChange");
                }
            }
        }

        private void OnTransformParentChanged()
        {
            ForceUpdateRectTransforms();
        }
        #endregion
    }

    public static partial class RectTransformUtility
    {
        /// <summary>Screen point to the rect's local XY on its plane; with no camera the screen is the world's XY plane.</summary>
        internal static bool screenToLocal(RectTransform rect, Vector2 screenPoint, Ray? cameraRay, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cameraRay ?? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100000f), Vector3.forward);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float distance;
            if (!plane.Raycast(ray, out distance))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(ray.GetPoint(distance));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
