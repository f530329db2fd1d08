// Stand-in for the engine's Material (real: the shader and the property values set on it are kept and read
// back; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private List<MaterialProperty> m_Properties = new List<MaterialProperty>();

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            MaterialProperties.CopyTo(source.props(), m_Properties);
        }

        private List<MaterialProperty> props()
        {
            return m_Properties ?? (m_Properties = new List<MaterialProperty>());
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { Vector4 st = MaterialProperties.Value(props(), "_MainTex_ST", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(st.z, st.w); }
            set { Vector4 st = MaterialProperties.Value(props(), "_MainTex_ST", new Vector4(1f, 1f, 0f, 0f)); SetVector("_MainTex_ST", new Vector4(st.x, st.y, value.x, value.y)); }
        }

        public float GetFloat(string name) { return MaterialProperties.Value(props(), name, Vector4.zero).x; }
        public Color GetColor(string name) { return MaterialProperties.Value(props(), name, Vector4.zero); }
        public Vector4 GetVector(string name) { return MaterialProperties.Value(props(), name, Vector4.zero); }
        public void SetFloat(string name, float value) { MaterialProperties.Get(props(), name).value = new Vector4(value, 0f, 0f, 0f); }
        public void SetColor(string name, Color value) { MaterialProperties.Get(props(), name).value = value; }
        public void SetVector(string name, Vector4 value) { MaterialProperties.Get(props(), name).value = value; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            MaterialProperties.CopyTo(mat.props(), props());
        }

        /// <summary>Plain: there is no pass to activate; reports success.</summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }
}
