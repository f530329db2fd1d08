/*
 * Adds GameObject extensions that fetch or create a component of a given type, or find
 * MonoBehaviours whose runtime type is assignable to a type parameter. The search runs over the
 * array that GetComponents returns. T may be any type, not only an interface, because the filter
 * uses IsAssignableFrom.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ZalveTec.Extensions {
    public static class GameObjectExtension {

        /// <summary>
        /// Callers only reach this overload by passing the bool, because a call with no arguments
        /// binds to Unity's own GetComponent&lt;T&gt;. The call on the next line therefore goes to
        /// Unity's method and does not recurse.
        /// </summary>
        public static T GetComponent<T>(this GameObject obj, bool createIfNotExistant = false) where T : Component {
            T t = obj.GetComponent<T>();
            if (t == null && createIfNotExistant) {
                t = obj.AddComponent<T>();
            }
            return t;
        }

        /// <summary>
        /// Builds a new list of every match, in GetComponents order. It returns an empty list, not
        /// null, when nothing matches.
        /// </summary>
        public static List<MonoBehaviour> GetInterfaces<T>(this GameObject obj) {
            List<MonoBehaviour> targets = new List<MonoBehaviour>();
            MonoBehaviour[] components = obj.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour mono in components) {
                if (typeof(T).IsAssignableFrom(mono.GetType())) {
                    targets.Add(mono);
                }
            }

            return targets;
        }

        /// <summary>
        /// Stops at the first match and returns it, so on more than one match the result depends on
        /// component order. It returns null when nothing matches.
        /// </summary>
        public static MonoBehaviour GetInterface<T>(this GameObject obj) {
            MonoBehaviour[] components = obj.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour mono in components) {
                if (typeof(T).IsAssignableFrom(mono.GetType())) {
                    return mono;
                }
            }

            return null;
        }
    }
}
