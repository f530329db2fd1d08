/*
 * Turns a vertical position into a sorting order in layer by interpolating between the min and max
 * entries. GetOrderInLayer ignores the entries list.
 */
using System;
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class SortmapData : ScriptableObject
    {
        [SerializeField] [ReorderableList] public SortmapEntryList entries;
        [SerializeField] private SortmapEntry minEntry;
        [SerializeField] private SortmapEntry maxEntry;

        public int GetOrderInLayer(float y)
        {
            // InverseLerp clamps to 0..1, so a y beyond either end gives that end's order. E.g.
            // min (0, 0), max (10, 100) and y = 2.5 give 25.
            float lerp = Mathf.InverseLerp(minEntry.Y, maxEntry.Y, y);
            return Mathf.RoundToInt(Mathf.Lerp(minEntry.OrderInLayer, maxEntry.OrderInLayer, lerp));
        }

        /// <summary>
        /// Returns the entry whose Y range contains y in the sorted list, clamped to the ends, or
        /// null when the list is empty.
        /// </summary>
        private SortmapEntry getSortmapEntry(float y)
        {
            if (entries.Count > 0)
            {
                entries.Sort((e1, e2) => { return e1.Y.CompareTo(e2.Y); });
                if (y < entries[0].Y) return entries[0];
                if (y > entries[entries.Count - 1].Y) return entries[entries.Count - 1];

                for (int i = 0; i < entries.Count - 1; i++)
                {
                    if (y >= entries[i].Y && y <= entries[i + 1].Y) return entries[i];
                }
            }

            return null;
        }
    }

    [Serializable] public class SortmapEntry
    {
        public float Y;
        public int OrderInLayer;
    }

    [Serializable] public class SortmapEntryList : ReorderableList<SortmapEntry> { }
}
