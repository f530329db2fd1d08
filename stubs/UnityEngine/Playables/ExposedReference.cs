// Stand-in for the engine's ExposedReference<T> (real: a name resolved through an IExposedPropertyTable, falling back to the default value).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        /// <summary>The table's object for exposedName when the table knows the name, else defaultValue; null when that is no T.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                bool idValid;
                Object value = resolver.GetReferenceValue(exposedName, out idValid);
                if (idValid)
                {
                    return value as T;
                }
            }
            return defaultValue as T;
        }
    }
}
