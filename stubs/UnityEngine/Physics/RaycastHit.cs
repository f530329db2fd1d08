// Stand-in for the engine's RaycastHit (real: what a 3D physics query found).
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Vector2 m_UV;
        internal Vector3 m_Barycentric;
        internal int m_FaceID;
        internal Collider m_Collider;

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }

        /// <summary>The mesh's uv at the hit, interpolated over the hit triangle; zero for other colliders.</summary>
        public Vector2 textureCoord { get { return m_UV; } }

        /// <summary>The hit's weights for the triangle's three corners (mesh colliders).</summary>
        public Vector3 barycentricCoordinate { get { return m_Barycentric; } }

        /// <summary>The hit triangle's index in the mesh's triangle list (mesh colliders), else -1.</summary>
        public int triangleIndex { get { return m_FaceID; } }
    }
}
