/*
 * Keeps per-location unlock flags for the current savegame, keyed by location id, and builds each
 * one lazily. On first access a location takes the database's default unlock state, which is then
 * replaced by stored savegame data under the same id if that exists. Saving writes every cached
 * entry back, and loading or unloading drops the cache so the next access rebuilds from the new
 * data.
 */
using ZalveTec.Databases;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
    [CreateAssetMenu(fileName = "UnterLocationSavegameEntry", menuName = "Larry/Savegames/UnterLocationSavegameEntry")]
    public class UnterLocationSavegameEntry : ASavegameEntry
    {
        /// <summary>
        /// Holds only locations accessed since the last load; null means none have been read yet.
        /// </summary>
        private Dictionary<string, UnterLocationRuntimeData> locationEntries;

        /// <summary>
        /// Shared across instances and fetched from CBDatabaseManager on first use.
        /// </summary>
        private static UnterLocationsDatabase _unterLocationsDB;

        private static UnterLocationsDatabase unterLocationsDB
        {
            get
            {
                if (_unterLocationsDB == null)
                {
                    _unterLocationsDB = CBDatabaseManager.GetDatabase<UnterLocationsDatabase>();
                }
                return _unterLocationsDB;
            }
        }

        private UnterLocationRuntimeData getLocationEntry(string locationId)
        {
            if (locationEntries == null)
            {
                locationEntries = new Dictionary<string, UnterLocationRuntimeData>();
            }

            UnterLocationRuntimeData locationEntry;
            if (!locationEntries.TryGetValue(locationId, out locationEntry))
            {
                locationEntry = new UnterLocationRuntimeData();
                // An id missing from the database still gets an entry, which stays locked unless
                // the savegame says otherwise.
                UnterLocationsDatabaseEntry databaseEntry = unterLocationsDB.GetEntry(locationId) as UnterLocationsDatabaseEntry;
                if (databaseEntry != null)
                {
                    locationEntry = new UnterLocationRuntimeData(databaseEntry);
                }
                locationEntries.Add(locationId, locationEntry);

                // The savegame record, keyed by the same location id, is read into the entry
                // created above and so overrides the database default.
                if (savegameSystem.SavegameEntryExists(locationId))
                {
                    savegameSystem.GetSavegameData(locationId, locationEntry);
                }
            }

            return locationEntry;
        }

        public bool IsLocationUnlocked(CBDatabaseRef locationRef)
        {
            UnterLocationRuntimeData timberLocationData = getLocationEntry(locationRef.KeyId);
            return timberLocationData.isUnlocked;
        }

        public void UnlockLocation(CBDatabaseRef locationRef)
        {
            UnterLocationRuntimeData timberLocationData = getLocationEntry(locationRef.KeyId);
            timberLocationData.isUnlocked = true;
        }

        protected override void onSaveSavegame()
        {
            if (locationEntries == null)
            {
                locationEntries = new Dictionary<string, UnterLocationRuntimeData>();
            }

            // Only locations touched since the last load are written; this method does not change
            // records for any other location.
            foreach (KeyValuePair<string, UnterLocationRuntimeData> kvp in locationEntries)
            {
                savegameSystem.UpdateSavegameData(kvp.Key, kvp.Value);
            }
        }

        protected override void onLoadSavegame()
        {
            // Dropping the cache makes the next access read from the newly loaded savegame instead
            // of stale values.
            locationEntries = null;
        }

        protected override void onUnloadSavegameData()
        {
            locationEntries = null;
        }
    }
}
