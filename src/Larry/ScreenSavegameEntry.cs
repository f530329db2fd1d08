/*
 * Keeps per-screen runtime state (music, name text, walkmap, tintmap, bounds and the visited flag)
 * in a dictionary keyed by screen id. Each screen's record is created on first access: it starts
 * from the screen database's defaults and is then overwritten with any data the savegame already
 * holds for that id. Getters and setters work only on this cache, and changes reach the savegame
 * when onSaveSavegame writes every cached record. Loading or unloading a savegame drops the cache,
 * so the next access rebuilds records from the database and the newly loaded data.
 */
using System.Collections.Generic;
using ZalveTec.Savegame;
using UnityEngine;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    [System.Serializable]
    public class ScreenRuntimeData
    {
        public string backgroundMusicId;
        public string screenNameId;
        public string walkmapId;
        public string tintmapId;
        public string boundsId;
        public bool wasVisited;

        public ScreenRuntimeData()
        { }

        /// <summary>
        /// Copies the KeyId of each database reference and the default map and bounds strings, so
        /// later changes to the database entry do not reach this record.
        /// </summary>
        public ScreenRuntimeData(ScreenInfoDatabaseEntry dbEntry)
        {
            backgroundMusicId = dbEntry.GetBackgroundMusic().KeyId;
            screenNameId = dbEntry.GetScreenNameReference().KeyId;
            walkmapId = dbEntry.DefaultWalkmap;
            tintmapId = dbEntry.DefaultTintmap;
            boundsId = dbEntry.DefaultBounds;
            wasVisited = false;
        }
    }

	[CreateAssetMenu(fileName = "ScreenSavegameEntry", menuName = "Larry/Savegames/ScreenSavegameEntry")]
	public class ScreenSavegameEntry : ASavegameEntry
	{
		private Dictionary<string, ScreenRuntimeData> screenEntries;

        /// <summary>
        /// Fetched from CBDatabaseManager on first use and cached in a static field shared by all
        /// instances.
        /// </summary>
        private static ScreenInfoDatabase _screenDB;
        private static ScreenInfoDatabase screenDB
        {
            get
            {
                if (_screenDB == null)
                {
                    _screenDB = CBDatabaseManager.GetDatabase<ScreenInfoDatabase>();
                }

                return _screenDB;
            }
        }
        /// <summary>
        /// Every runtime accessor goes through here, so asking for any screen id, even one missing
        /// from the database, creates and caches a record for it.
        /// </summary>
        private ScreenRuntimeData getScreenEntry(string screenId)
        {
            if (screenEntries == null)
            {
                screenEntries = new Dictionary<string, ScreenRuntimeData>();
            }

            ScreenRuntimeData entry;
            if (!screenEntries.TryGetValue(screenId, out entry))
            {
                // For an id not found in the database, the record keeps its defaults: null strings
                // and wasVisited false.
                entry = new ScreenRuntimeData();

                // Initialise via screen database
                ScreenInfoDatabaseEntry dbEntry = screenDB.GetEntry(screenId) as ScreenInfoDatabaseEntry;
                if (dbEntry != null)
                {
                    entry = new ScreenRuntimeData(dbEntry);
                }

                // The record is cached before the savegame is consulted. It only reflects newer
                // saved data after onLoadSavegame or onUnloadSavegameData clears the cache.
                screenEntries.Add(screenId, entry);
                
                // Try picking up savegame data only in the first screenEntries initialization
                if (savegameSystem.SavegameEntryExists(screenId))
                {
                    // Fills the record built above, so saved values replace the database defaults.
                    savegameSystem.GetSavegameData(screenId, entry);
                }
            }

            return entry;
        }

        /// <summary>
        /// Reads the database directly and returns null for an unknown id, since thumbnails are not
        /// part of the runtime record.
        /// </summary>
        public Sprite GetThumbnail(string screenId)
        {
            ScreenInfoDatabaseEntry dbEntry = screenDB.GetEntry(screenId) as ScreenInfoDatabaseEntry;
            if (dbEntry != null)
            {
                return dbEntry.GetThumbnail();
            }

            return null;
        }
        
        public string GetBackgroundMusic(string screenId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            return entry.backgroundMusicId;
        }

        public void SetBackgroundMusic(string screenId, string backgroundMusicId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            entry.backgroundMusicId = backgroundMusicId;
        }

        public string GetScreenName(string screenId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            return entry.screenNameId;
        }

        public void SetScreenName(string screenId, string screenNameId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            entry.screenNameId = screenNameId;
        }

        public string GetWalkmap(string screenId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            return entry.walkmapId;
        }

        public void SetWalkmap(string screenId, string walkmapId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            entry.walkmapId = walkmapId;
        }

        public string GetTintmap(string screenId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            return entry.tintmapId;
        }

        public void SetTintmap(string screenId, string tintmapId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            entry.tintmapId = tintmapId;
        }

        public string GetBounds(string screenId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            return entry.boundsId;
        }

        public void SetBounds(string screenId, string boundsId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            entry.boundsId = boundsId;
        }

        /// <summary>
        /// Returns true if the given screen was visited.
        /// </summary>
        public bool GetScreenVisitied(string screenId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            return entry.wasVisited;
        }

        /// <summary>
        /// Sets that the given screen was visited.
        /// </summary>
        public void SetScreenVisited(string screenId)
        {
            ScreenRuntimeData entry = getScreenEntry(screenId);
            entry.wasVisited = true;
        }

        /// <summary>
        /// Reads the database directly, and screenId must name an entry in the screen database.
        /// </summary>
        public string GetSceneName(string screenId)
        {
            ScreenInfoDatabaseEntry dbEntry = screenDB.GetEntry(screenId) as ScreenInfoDatabaseEntry;
            return dbEntry.GetLinkedSceneName();
        }

        protected override void onSaveSavegame()
        {
            // Make sure it's initialized
            if (screenEntries == null)
            {
                screenEntries = new Dictionary<string, ScreenRuntimeData>();
            }

            // Save all screen entries with their current versions
            foreach (var entry in screenEntries)
            {
                // Only screens accessed since the cache was last cleared are written, each under
                // its screen id.
                savegameSystem.UpdateSavegameData(entry.Key, entry.Value);
            }
        }

		protected override void onLoadSavegame()
		{
			// Make sure the screen entries are cleared
			screenEntries = null;
		}

		protected override void onUnloadSavegameData()
		{
			// Make sure the screen entries are cleared
			screenEntries = null;
		}
	}
}
