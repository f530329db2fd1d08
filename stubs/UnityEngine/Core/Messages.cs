// Stand-in for the engine's message dispatch: finds a message method by name, private ones too,
// and logs an exception that it throws instead of passing it on, as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (!cache.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            if (found == null || m.GetParameters().Length == 0)
                            {
                                found = m;
                            }
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                cache[key] = found;
            }
            return found;
        }

        internal static void Send(Object target, string name)
        {
            SendWithResult(target, name);
        }

        internal static object SendWithResult(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null || m.GetParameters().Length != 0)
            {
                return null;
            }
            return call(target, m, new object[0]);
        }

        internal static bool SendWithValue(Object target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
            object result = call(target, m, args);
            if (result is System.Collections.IEnumerator && target is MonoBehaviour)
            {
                ((MonoBehaviour)target).StartCoroutine((System.Collections.IEnumerator)result);
            }
            return true;
        }

        internal static object Invoke(Object target, string name, object[] args)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            if (m.GetParameters().Length != args.Length)
            {
                args = m.GetParameters().Length == 0 ? new object[0] : new object[] { args.Length > 0 ? args[0] : null };
            }
            return call(target, m, args);
        }

        private static object call(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }
    }
}
