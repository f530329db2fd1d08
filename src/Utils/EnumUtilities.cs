/*
 * Small helpers that list an enum's values, test flag bits through a 64-bit conversion, and return
 * member names unchanged for display.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace ZalveTec.Utils
{
    public static class EnumUtilities
    {
        // Using Enumerable. e.g. var abc = Enum.GetValues (typeof(T)).Cast<T>();
        public static System.Collections.Generic.IEnumerable<T> GetValues<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// True for any non-zero value.
        /// </summary>
        public static bool IsFlagSet<T>(T value)
        {
            long lValue = Convert.ToInt64(value);
            return lValue != 0;
        }

        /// <summary>
        /// True when any bit is shared: mask 0b0101 with value 0b0110 gives true even though bit
        /// 0b0010 is missing from the mask.
        /// </summary>
        public static bool HasFlag<T>(T enumMask, T value)
        {
            long lMask = Convert.ToInt64(enumMask);
            long lValue = Convert.ToInt64(value);

            return (lMask & lValue) != 0;
        }

        public static string GetDisplayAs<T>(T member)
        {
            string toString = member.ToString();

            return toString;
        }

        public static string GetDisplayAs(Type t, string member)
        {
            return member;
        }
    }
}
