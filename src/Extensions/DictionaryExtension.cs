/*
 * Looks up a Dictionary by value with a linear scan. It returns the first key whose value matches
 * and can remove that one entry.
 */
using System.Collections.Generic;

namespace ZalveTec.Extensions
{
    public static class DictionaryExtension
    {
        public static bool GetKey<T, U>(this Dictionary<T, U> dict, U value, out T key)
        {
            key = default(T);

            foreach (var item in dict)
            {
                if (item.Value.Equals(value))
                {
                    key = item.Key;
                    return true;
                }
            }

            return false;
        }

        public static void RemoveValue<T, U>(this Dictionary<T, U> dict, U value)
        {
            T key;

            if (dict.GetKey(value, out key))
            {
                // Only the first match found by enumeration is removed; other entries with the
                // same value stay.
                dict.Remove(key);
            }
        }
    }
}
