/*
 * Static data for one Unter location: whether it starts unlocked, its UnterComponent and a
 * reference to its localised name in the text database.
 */
using ZalveTec.Databases;
using ZalveTec.Localisation;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class UnterLocationsDatabaseEntry : DatabaseEntry
    {
        /// <summary>
        /// Only a default; the savegame entry copies it into runtime data on first access.
        /// </summary>
        [SerializeField] private bool isUnlocked;
        [SerializeField] private UnterComponent component;
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef locationName;

        public CBDatabaseRef LocationName => locationName;
        public bool IsUnlocked => isUnlocked;

        public UnterComponent GetComponent()
        {
            return this.component;
        }
    }
}
