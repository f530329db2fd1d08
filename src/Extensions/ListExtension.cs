/*
 * Helpers that edit an IList by element rather than by index. Several return an index so the
 * caller can keep track of a position after the edit: the replaced slot, the neighbour after a
 * removal, or the old position before a move. They return -1 when nothing applies. Matching uses
 * IndexOf, Contains and Remove, so only the first equal element is affected.
 */
using System;
using System.Collections.Generic;

namespace ZalveTec.Extensions
{
    public static class ListExtension
    {
        public static T InsertAfter<T>(this IList<T> list, T element, T after)
        {
            int index = list.Count;

            // When after is null or not in the list, the element is appended at the end.
            if (after != null && list.Contains(after))
                index = list.IndexOf(after) + 1;

            list.Insert(index, element);

            return element;
        }

        public static int SwapElements<T>(this IList<T> list, T element, T toReplace)
        {
            // Returns -1 when the two are equal or toReplace is absent; otherwise overwrites the
            // first occurrence and returns its index.
            if (element.Equals(toReplace) || !list.Contains(toReplace))
                return -1;

            int index = list.IndexOf(toReplace);
            list[index] = element;
            return index;
        }

        public static T RemoveLast<T>(this IList<T> list)
        {
            int lastIndex = list.Count;

            if (lastIndex > 0)
            {
                lastIndex -= 1;
                T element = list[lastIndex];
                list.RemoveAt(lastIndex);
                return element;
            }

            // An empty list gives default(T) and is left unchanged.
            return default(T);
        }

        public static int RemoveElement<T>(this IList<T> list, T element)
        {
            int index = list.IndexOf(element);
            list.Remove(element);

            if (list.Count > 0)
            {
                // Returns the index to select next. Removing c from [a, b, c] gives index 2, which
                // equals the new count 2, so 1 is returned.
                if (index == list.Count)
                    --index;

                return index;
            }
            else
            {
                // After the list becomes empty, -1 is returned.
                return -1;
            }
        }

        // Move to the element before to the wanted element.
        // Return old index.
        public static int MoveElementUp<T>(this IList<T> list, T element)
        {
            if (!list.Contains(element))
                return -1;

            int index = list.IndexOf(element);

            if (index > 0)
            {
                list.Remove(element);
                list.Insert(index - 1, element);
            }

            return index;
        }

        // Move to the element after to the wanted element.
        // Return old index.
        public static int MoveElementDown<T>(this IList<T> list, T element)
        {
            if (!list.Contains(element))
                return -1;

            int index = list.IndexOf(element);

            // The last element stays in place, but its index is still returned.
            if (index < (list.Count - 1))
            {
                list.Remove(element);
                list.Insert(index + 1, element);
            }

            return index;
        }

        public static void Resize<T>(this List<T> list, int size, T element = default(T))
        {
            int currentSize = list.Count;

            if (size < currentSize)
                list.RemoveRange(size, currentSize - size);

            else if (size > currentSize)
            {
                if (size > list.Capacity)//this bit is purely an optimisation, to avoid multiple automatic capacity changes.
                    list.Capacity = size;

                // Padding adds the same element value length times; for reference types every new
                // slot holds the same object.
                int length = size - currentSize;
                for (int i = 0; i < length; i++)
                    list.Add(element);
            }
        }
    }
}
