// Stand-in for the engine's Renderer base component (plain: draws nothing; the settings, materials and property
// block are kept, and bounds come from the subclass's local extent and the transform).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Renderer, this one draws nothing and only keeps its settings, its materials
    /// and a copied property block. Its world bounds are worked out here from a subclass's local
    /// box carried through the transform, where Unity takes them from what the engine renders. Only
    /// the first material slot is swapped for a renamed copy when material is read.
    /// </summary>
    public enum MotionVectorGenerationMode { Camera = 0, Object = 1, ForceNoMotion = 2 }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_LightmapIndex = -1;
        [SerializeField] private Vector4 m_LightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        [SerializeField] private Vector4 m_RealtimeLightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        [SerializeField] private ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] private bool m_ReceiveShadows = true;
        [SerializeField] private MotionVectorGenerationMode m_MotionVectors = MotionVectorGenerationMode.Object;
        [SerializeField] private LightProbeUsage m_LightProbeUsage = LightProbeUsage.BlendProbes;
        [SerializeField] private ReflectionProbeUsage m_ReflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        [NonSerialized] private Material instanced;
        [NonSerialized] private readonly List<MaterialProperty> block = new List<MaterialProperty>();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
        public Vector4 lightmapScaleOffset { get { return m_LightmapScaleOffset; } set { m_LightmapScaleOffset = value; } }
        public Vector4 realtimeLightmapScaleOffset { get { return m_RealtimeLightmapScaleOffset; } set { m_RealtimeLightmapScaleOffset = value; } }
        public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public MotionVectorGenerationMode motionVectorGenerationMode { get { return m_MotionVectors; } set { m_MotionVectors = value; } }
        public LightProbeUsage lightProbeUsage { get { return m_LightProbeUsage; } set { m_LightProbeUsage = value; } }
        public ReflectionProbeUsage reflectionProbeUsage { get { return m_ReflectionProbeUsage; } set { m_ReflectionProbeUsage = value; } }

        #region materials
        public Material sharedMaterial
        {
            get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials == null || m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        /// <summary>The renderer's own copy of the shared material, made on first use ("name (Instance)").</summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null)
                {
                    return null;
                }
                if (!ReferenceEquals(shared, instanced))
                {
                    instanced = new Material(shared) { name = shared.name + " (Instance)" };
                    sharedMaterial = instanced;
                }
                return instanced;
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            MaterialProperties.CopyTo(block, properties.properties);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                block.Clear();
            }
            else
            {
                MaterialProperties.CopyTo(properties.properties, block);
            }
        }
        #endregion

        #region bounds
        /// <summary>The extent in the renderer's local space; false when it has nothing to draw.</summary>
        internal virtual bool localBounds(out Bounds local)
        {
            local = default(Bounds);
            return false;
        }

        /// <summary>The world axis-aligned box around the renderer (a point at the position when it draws nothing).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local;
                return localBounds(out local) ? WorldBounds(transform.localToWorldMatrix, local) : new Bounds(transform.position, Vector3.zero);
            }
        }

        /// <summary>The axis-aligned box around a local box's eight corners carried through a matrix.</summary>
        internal static Bounds WorldBounds(Matrix4x4 m, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Bounds b = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            }
            return b;
        }
        #endregion
    }
}
