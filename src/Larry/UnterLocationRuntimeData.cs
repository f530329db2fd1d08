/*
 * Serializable runtime state for one location, holding only an unlock flag that starts false or
 * copies a database entry's default.
 */
using System;

namespace ZalveTec.Larry
{
    [Serializable]
    public class UnterLocationRuntimeData
    {
        public bool isUnlocked;

        public UnterLocationRuntimeData()
        {
            this.isUnlocked = false;
        }

        public UnterLocationRuntimeData(UnterLocationsDatabaseEntry entry)
        {
            this.isUnlocked = entry.IsUnlocked;
        }
    }
}
