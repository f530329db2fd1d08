// Stand-in for the engine's Shader (plain: a named object; Find hands out one shader for each name).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            if (name == null)
            {
                return null;
            }
            if (!found.TryGetValue(name, out s) || !IsAlive(s))
            {
                s = new Shader { name = name };
                found[name] = s;
            }
            return s;
        }
    }
}
