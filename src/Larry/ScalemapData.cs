/*
 * Maps a vertical position to a scale by linear interpolation between Y-sorted entries, clamping
 * to the first or last entry outside their range.
 */
using System;
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public class ScalemapData : ScriptableObject
    {
        [ReorderableList] public ScalemapEntryList Entries;

        public float GetScale(float y)
        {
            // Sorts the stored list in place on each call, so the search below can rely on
            // ascending Y.
            Entries.Sort((e1, e2) => { return e1.Y.CompareTo(e2.Y); });
            if (y < Entries[0].Y) return Entries[0].Scale;
            if (y > Entries[Entries.Count - 1].Y) return Entries[Entries.Count - 1].Scale;
            int i = 0;
            for (; i < Entries.Count-1; i++)
            {
                if (y >= Entries[i].Y && y <= Entries[i+1].Y) break;
            }

            // E.g. entries (0, 50) and (10, 100) with y = 4 give lerp 0.4, so the result is 70.
            float lerp = Mathf.Abs(y - Entries[i].Y)/Mathf.Abs(Entries[i + 1].Y - Entries[i].Y);
            return Mathf.Lerp(Entries[i].Scale, Entries[i + 1].Scale, lerp);
        }

    }

    [Serializable]
    public class ScalemapEntry
    {
        public float Y;
        [Range(0, 200)] public int Scale;
    }
    [Serializable] public class ScalemapEntryList : ReorderableList<ScalemapEntry> { }
}
