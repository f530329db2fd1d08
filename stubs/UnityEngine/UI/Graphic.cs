// Stand-in for the engine's Graphic, MaskableGraphic, Image, Text and GraphicRaycaster (plain: nothing
// is drawn; colors, sprites and texts are kept, and the raycaster hits the graphics whose rect holds
// the pointer, the last drawn first).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>The nearest Canvas on this object or up its parents.</summary>
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        /// <summary>
        /// Empty in this stub, so nothing is ever rebuilt; in Unity these queue the graphic for
        /// layout, mesh or material rebuild and invoke any registered dirty callbacks.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        /// <summary>Whether a raycast may hit this graphic: no CanvasGroup up the parents blocks raycasts.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            // Unity also asks each ICanvasRaycastFilter up the parents, such as an Image with an
            // alpha hit threshold or a Mask, to accept the point; this stub ignores sp and
            // eventCamera.
            return isActiveAndEnabled && CanvasGroup.Allows(gameObject, false);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;

        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite != value)
                {
                    m_Sprite = value;
                    SetAllDirty();
                }
            }
        }

        /// <summary>The sprite shown: the override when set, else sprite.</summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set
            {
                if (m_OverrideSprite != value)
                {
                    m_OverrideSprite = value;
                    SetAllDirty();
                }
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text != v)
                {
                    m_Text = v;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField] private bool m_IgnoreReversedGraphics = true;

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }

        private Canvas canvas { get { return GetComponent<Canvas>(); } }

        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                // A World Space canvas with no worldCamera gives null here, where Unity falls back
                // to Camera.main.
                return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
            }
        }

        public override int sortOrderPriority
        {
            get
            {
                Canvas c = canvas;
                return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority;
            }
        }

        /// <summary>The graphics of this canvas that are raycast targets under the point, the last drawn (highest depth) first.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null)
            {
                return;
            }
            Camera cam = eventCamera;
            Ray? ray = cam == null ? (Ray?)null : cam.ScreenPointToRay(eventData.position);
            Vector3 viewForward = ray.HasValue ? ray.Value.direction : Vector3.forward;
            List<KeyValuePair<Graphic, int>> hits = new List<KeyValuePair<Graphic, int>>();
            int depth = 0;
            // Depth here is the order of this hierarchy walk, not the canvas renderer depth Unity
            // sorts by, and nothing here blocks hits the way Unity's blockingObjects setting can.
            foreach (Graphic g in c.GetComponentsInChildren<Graphic>())
            {
                depth++;
                if (!g.raycastTarget || !g.IsActive() || g.canvas != c)
                {
                    continue;
                }
                Vector2 local;
                if (!RectTransformUtility.screenToLocal(g.rectTransform, eventData.position, ray, out local) || !g.rectTransform.rect.Contains(local))
                {
                    continue;
                }
                if (m_IgnoreReversedGraphics && Vector3.Dot(viewForward, g.transform.rotation * Vector3.forward) <= 0f)
                {
                    continue;
                }
                if (g.Raycast(eventData.position, cam))
                {
                    hits.Add(new KeyValuePair<Graphic, int>(g, depth));
                }
            }
            hits.Sort((a, b) => b.Value.CompareTo(a.Value));
            foreach (KeyValuePair<Graphic, int> hit in hits)
            {
                Transform t = hit.Key.transform;
                float distance = 0f;
                if (ray.HasValue)
                {
                    new Plane(t.rotation * Vector3.back, t.position).Raycast(ray.Value, out distance);
                }
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.Key.gameObject,
                    module = this,
                    distance = distance,
                    screenPosition = eventData.position,
                    worldPosition = ray.HasValue ? ray.Value.GetPoint(distance) : new Vector3(eventData.position.x, eventData.position.y, t.position.z),
                    index = resultAppendList.Count,
                    depth = hit.Value,
                    sortingOrder = c.sortingOrder
                });
            }
        }
    }
}
