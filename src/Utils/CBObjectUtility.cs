/*
 * Turns strings and Unity objects into display text. It returns "[empty]" for null or empty input
 * and wraps names in quotes unless a method's name ends in Raw.
 */
using UnityEngine;

namespace ZalveTec.Utils {
    public static class CBObjectUtility {
        /// <summary>
        /// Null and "" both give "[empty]". The string "abc" gives "\"abc\"" with the quotes
        /// included.
        /// </summary>
        public static string GetString(string str) {
            string result = "[empty]";
            if (str != string.Empty && str != null) {
                result = "\"" + str + "\"";
            }
            return result;
        }

        public static string GetStringRaw(string str) {
            string result = "[empty]";
            if (str != string.Empty && str != null) {
                result = str;
            }
            return result;
        }

        /// <summary>
        /// Uses UnityEngine.Object's overloaded != operator, so a destroyed object also counts as
        /// null and gives "[empty]".
        /// </summary>
        public static string GetObjectName(Object unityObject) {
            string result = "[empty]";
            if (unityObject != null) {
                result = "\"" + unityObject.name + "\"";
            }
            return result;
        }

        /// <summary>
        /// Returns the short runtime type name without a namespace, for example "Transform".
        /// </summary>
        public static string GetObjectTypeNameRaw(Object unityObject) {
            string result = "[empty]";
            if (unityObject != null) {
                result = unityObject.GetType().Name;
            }
            return result;
        }

        public static string GetObjectNameRaw(Object unityObject) {
            string result = "[empty]";
            if (unityObject != null) {
                result = unityObject.name;
            }
            return result;
        }

        /// <summary>
        /// The array must not be null, because Length is read before any check. A zero-length array
        /// returns "[empty]".
        /// </summary>
        public static string GetObjectNames(Object[] unityObjects) {
            int count = unityObjects.Length;
            if (count <= 0) {
                return "[empty]";
            }
            string result = string.Empty;
            for (int i = 0; i < count; i++) {
                // Every element except the last gets ", " after it. For the last one the outer
                // condition is false, so the inner call, which tests the same false condition,
                // yields "". With names A, B and C the result is "[A, B, C]".
                result += string.Format("{0}{1}", unityObjects[i].name,
                    GetConditionalString(i < count - 1, ", ", GetConditionalString(i < count - 1, " ")));
            }
            return string.Format("[{0}]", result);
        }

        /// <summary>
        /// When strFalse is omitted, a false condition returns "".
        /// </summary>
        public static string GetConditionalString(bool condition, string strTrue, string strFalse = "") {
            if (condition) {
                return strTrue;
            }
            return strFalse;
        }
    }
}
