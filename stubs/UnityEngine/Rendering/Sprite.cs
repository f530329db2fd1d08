// Stand-in for the engine's Sprite (real: a rectangle of a texture with its pivot and size in world units).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Rect m_Rect;
        [SerializeField] private Vector2 m_Pivot;
        [SerializeField] private float m_PixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit,
                name = texture == null ? "" : texture.name,
            };
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }

        /// <summary>The pivot in pixels from the rect's bottom left corner.</summary>
        public Vector2 pivot { get { return m_Pivot; } }

        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        /// <summary>The sprite's extent in its own space, in world units around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                float ppu = m_PixelsPerUnit == 0f ? 1f : m_PixelsPerUnit;
                Vector3 size = new Vector3(m_Rect.width / ppu, m_Rect.height / ppu, 0f);
                Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / ppu, (m_Rect.height * 0.5f - m_Pivot.y) / ppu, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
