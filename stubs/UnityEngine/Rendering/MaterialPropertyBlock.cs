// Stand-in for the engine's MaterialPropertyBlock (real: per-renderer property values kept by name and read back).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly List<MaterialProperty> properties = new List<MaterialProperty>();

        public void Clear() { properties.Clear(); }
        public float GetFloat(string name) { return MaterialProperties.Value(properties, name, Vector4.zero).x; }
        public Vector4 GetVector(string name) { return MaterialProperties.Value(properties, name, Vector4.zero); }
        public void SetFloat(string name, float value) { MaterialProperties.Get(properties, name).value = new Vector4(value, 0f, 0f, 0f); }
        public void SetColor(string name, Color value) { MaterialProperties.Get(properties, name).value = value; }
        public void SetVector(string name, Vector4 value) { MaterialProperties.Get(properties, name).value = value; }
        public void SetTexture(string name, Texture value) { MaterialProperties.Get(properties, name).texture = value; }
    }
}
