// Stand-in for the engine's RaycastHit2D (real: what a 2D ray query found; true when it hit something).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal float m_Distance;
        internal float m_Fraction;
        internal Collider2D m_Collider;

        public Vector2 point { get { return m_Point; } }
        public Vector2 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }

        /// <summary>The distance as a part of the ray's length (0 for an endless ray).</summary>
        public float fraction { get { return m_Fraction; } }

        public Collider2D collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.m_Collider != null;
        }
    }
}
