/*
 * Finds types by reflection within the assembly that declares a given type: either types
 * implementing a named interface, or types deriving from a class. It also reads a type's custom
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ZalveTec.Utils
{
    public static class CBReflection
    {
        /// <summary>
        /// interfacetype only selects the assembly to scan. Matching compares each implemented
        /// interface's ToString, which is the namespace-qualified name, with interfacename, so a
        /// bare "IFoo" without its namespace finds nothing.
        /// </summary>
        public static List<Type> GetImplementers(Type interfacetype, string interfacename)
        {
            var list = new List<Type>();

            TypeFilter MyInterfaceFilter = delegate (Type typeObj, Object criteriaObj)
            {
                if (typeObj.ToString() == criteriaObj.ToString())
                    return true;
                else
                    return false;
            };

            foreach (var type in Assembly.GetAssembly(interfacetype).GetTypes())
            {
                Type[] myInterfaces = type.FindInterfaces(MyInterfaceFilter, interfacename);
                if (myInterfaces.Length > 0)
                {
                    list.Add(type);
                }
            }

            return list;
        }

        /// <summary>
        /// IsSubclassOf matches direct and indirect subclasses but not classType itself; types in
        /// other assemblies are never checked.
        /// </summary>
        public static List<Type> GetInheritors(Type classType)
        {
            var list = new List<Type>();

            foreach (Type type in Assembly.GetAssembly(classType).GetTypes())
            {
                if (type.IsSubclassOf(classType))
                {
                    list.Add(type);
                }
            }

            return list;
        }

        public static List<Type> GetInheritorsWithoutGenericArguments(Type classType)
        {
            var list = new List<Type>();

            foreach (Type type in Assembly.GetAssembly(classType).GetTypes())
            {
                // Drops generic types, whose generic argument array is non-empty.
                if (type.IsSubclassOf(classType) && type.GetGenericArguments().Length == 0)
                {
                    list.Add(type);
                }
            }

            return list;
        }

        public static List<T> GetAttributes<T>(Type t) where T : Attribute
        {
            var list = new List<T>();
            Attribute[] attributes = Attribute.GetCustomAttributes(t);

            foreach (var attrib in attributes)
            {
                if (attrib is T)
                {
                    list.Add((T)attrib);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the first attribute of type T or of a subtype, or null when the type has none.
        /// </summary>
        public static T GetFirstAttribute<T>(Type t) where T : Attribute
        {
            Attribute[] attributes = Attribute.GetCustomAttributes(t);

            foreach (var attrib in attributes)
            {
                if (attrib is T)
                {
                    return (T)attrib;
                }
            }

            return null;
        }
    }
}
