/*
 * Picks random values, either any member of an enum, one item of a list, or one enum member whose
 * flags lie inside a mask, all from one shared Random.
 */
using System;
using System.Collections.Generic;

namespace ZalveTec.Utils
{
    // wrap the functionality of Random
    public class CBRandom
    {
        private Random rand;

        public CBRandom()
        {
            this.rand = new Random();
        }

        public T Choice<T>()
        {
            var values = Enum.GetValues(typeof(T)) as T[];
            int roll = rand.Next(values.Length);
            return values[roll];
        }

        public T Choice<T>(IList<T> pool)
        {
            // Next(Count) returns 0 to Count - 1, so every item is equally likely; an empty pool
            // makes pool[0] throw.
            int roll = rand.Next(pool.Count);
            return pool[roll];
        }

        /// <summary>
        /// Return a random value from the given mask
        /// </summary>
        public T Choice<T>(T mask)
        {
            var list = new List<T>();
            var values = Enum.GetValues(typeof(T)) as T[];
            foreach(var val in values)
            {
                if(EnumUtilities.HasFlag(mask, val))
                {
                    list.Add(val);
                }
            }

            // The cast routes this call to the list overload; a bare List<T> would match this mask
            // overload with T as the list type.
            return Choice((IList<T>)list);
        }
    }
}
