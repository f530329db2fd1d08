// Stand-in for the engine's BoxCollider2D (real: a rectangle of the given size around the offset).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override List<Vector2[]> worldPaths()
        {
            float x = m_Size.x * 0.5f, y = m_Size.y * 0.5f;
            return new List<Vector2[]> { toWorld(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }) };
        }
    }
}
