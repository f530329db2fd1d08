// Stand-in for the engine's material property storage shared by Material and MaterialPropertyBlock (real: the
// values are kept by name and read back).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    internal class MaterialProperty
    {
        public string name;
        public Vector4 value;
        public Texture texture;
    }

    internal static class MaterialProperties
    {
        internal static MaterialProperty Find(List<MaterialProperty> list, string name)
        {
            foreach (MaterialProperty p in list)
            {
                if (p.name == name)
                {
                    return p;
                }
            }
            return null;
        }

        internal static MaterialProperty Get(List<MaterialProperty> list, string name)
        {
            MaterialProperty p = Find(list, name);
            if (p == null)
            {
                p = new MaterialProperty { name = name };
                list.Add(p);
            }
            return p;
        }

        internal static Vector4 Value(List<MaterialProperty> list, string name, Vector4 fallback)
        {
            MaterialProperty p = Find(list, name);
            return p == null ? fallback : p.value;
        }

        internal static void CopyTo(List<MaterialProperty> from, List<MaterialProperty> to)
        {
            to.Clear();
            foreach (MaterialProperty p in from)
            {
                to.Add(new MaterialProperty { name = p.name, value = p.value, texture = p.texture });
            }
        }
    }
}
