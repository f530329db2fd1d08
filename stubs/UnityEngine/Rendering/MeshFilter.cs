// Stand-in for the engine's MeshFilter (real: holds the mesh; `mesh` hands out the filter's own copy).
using System;

namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        [NonSerialized] private Mesh owned;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        /// <summary>The filter's own mesh: the shared mesh is copied on first use unless the filter already owns it.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !ReferenceEquals(m_Mesh, owned))
                {
                    owned = m_Mesh.Copy();
                    owned.name = m_Mesh.name + " Instance";
                    m_Mesh = owned;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                owned = value;
            }
        }
    }
}
