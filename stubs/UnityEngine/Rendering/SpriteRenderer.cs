// Stand-in for the engine's SpriteRenderer (plain: draws nothing; sprite, colour and flips are kept, and bounds
// come from the sprite).
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, nothing is drawn. The local box is the sprite's bounds with the centre
    /// mirrored on each flipped axis, and there is none without a sprite.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }

        internal override bool localBounds(out Bounds local)
        {
            local = default(Bounds);
            if (m_Sprite == null)
            {
                return false;
            }
            local = m_Sprite.bounds;
            Vector3 c = local.center;
            local.center = new Vector3(m_FlipX ? -c.x : c.x, m_FlipY ? -c.y : c.y, c.z);
            return true;
        }
    }
}
