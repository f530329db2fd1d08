// Stand-in for the engine's serializer rules: which fields are serialized, the new instances it
// gives null serialized fields, and copying of serialized data for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedData
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            Type found;
            if (typeCache.TryGetValue(name, out found))
            {
                return found;
            }
            found = Type.GetType(name);
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            typeCache[name] = found;
            return found;
        }

        /// <summary>The serialized fields: public or [SerializeField], not static, const, readonly or [NonSerialized], of a serializable type.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    // A [SerializeReference] field whose type is an interface or abstract class is
                    // still dropped by the IsSerializableType check below, unlike Unity, which
                    // serializes such fields by reference.
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false))
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType))
                    {
                        list.Insert(0, f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElementSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElementSerializable(t.GetGenericArguments()[0]);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object))
            {
                return false;
            }
            if (t.IsValueType)
            {
                return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.IsGenericType && t.Namespace != null && t.Namespace.StartsWith("System"));
        }

        private static bool IsElementSerializable(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);
        }

        /// <summary>Gives a new instance to each null serialized field of a [Serializable] class, List or array type.</summary>
        internal static void FillNullFields(object target)
        {
            fill(target, 0);
        }

        private static void fill(object target, int depth)
        {
            // Nested objects are filled only down to depth 7 here, whereas Unity's serializer goes
            // down to a depth of 10.
            if (target == null || depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string))
                    {
                        value = "";
                    }
                    else if (t.IsArray)
                    {
                        value = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (!t.IsValueType)
                    {
                        // A null [SerializeReference] field of a class type also gets a new
                        // instance here, unlike Unity, which leaves such fields null.
                        value = create(t);
                        if (value != null && !(value is IList))
                        {
                            fill(value, depth + 1);
                        }
                    }
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
                else if (!t.IsValueType && !(value is IList) && !(value is string) && depth < 7 && t.IsDefined(typeof(SerializableAttribute), false))
                {
                    fill(value, depth + 1);
                }
            }
        }

        internal static object create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
            }
        }

        /// <summary>Copies the serialized fields of one object to another, mapping object references through the map.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
            }
        }

        internal static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 10)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), t.GetElementType(), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, t.GetGenericArguments()[0], map, depth + 1));
                }
                return list;
            }
            if (IsSerializableType(t))
            {
                // Each occurrence of a nested object gets its own copy, so two fields that share
                // one [SerializeReference] instance end up with separate copies, unlike Unity,
                // which keeps such references shared within an object.
                object copy = create(t);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
