/*
 * Keeps, for each knowledge inventory id, the known knowledge ids at runtime and persists them
 * through the savegame system. Inventories are built lazily on first access: the starting set
 * comes from the inventory's database entry, and any saved data for that id is then read over it.
 * Knows and RevealKnowledge both go through that lazy lookup, and saving writes every inventory
 * touched since the last load or unload. Loading or unloading drops the cache, so the next access
 * rebuilds from the database and the savegame.
 */
using System;
using System.Collections.Generic;
using ZalveTec.Databases;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.AI
{
    [Serializable]
    public class KnowledgeInventoryRuntimeData
    {
        public List<string> knowledgeList;

        public KnowledgeInventoryRuntimeData()
        {
            knowledgeList = new List<string>();
        }

        /// <summary>
        /// Copies the initial list's keys and skips repeats, so an initial list of a, a, b becomes
        /// a, b.
        /// </summary>
        public KnowledgeInventoryRuntimeData(KnowledgeInventoryDatabaseEntry dbEntry)
        {
            knowledgeList = new List<string>();            
            foreach (InitialKnowledgeListEntry entry in dbEntry.GetIntitialKnowledgeList())
            {
                if (!knowledgeList.Contains(entry.Knowledge.KeyId))
                {
                    knowledgeList.Add(entry.Knowledge.KeyId);
                }
            }
        }
    }

    [CreateAssetMenu(fileName = "KnowledgeSavegameEntry", menuName = "ZalveTec/Savegames/KnowledgeSavegameEntry")]
    public class KnowledgeSavegameEntry : ASavegameEntry
    {
        /// <summary>
        /// Shared by all instances and filled from CBDatabaseManager on first use.
        /// </summary>
        private static KnowledgeInventoryDatabase _knowledgeInventoryDB;

        /// <summary>
        /// Null until first use and again after a load or unload; keyed by inventory id.
        /// </summary>
        private Dictionary<string, KnowledgeInventoryRuntimeData> knowledgeInventoryEntries;

        private static KnowledgeInventoryDatabase knowledgeInventoryDB
        {
            get
            {
                if (_knowledgeInventoryDB == null)
                {
                    _knowledgeInventoryDB = CBDatabaseManager.GetDatabase<KnowledgeInventoryDatabase>();
                }

                return _knowledgeInventoryDB;
            }            
        }

        private KnowledgeInventoryRuntimeData getEntry(string knowledgeInventoryId)
        {
            if (knowledgeInventoryEntries == null)
            {
                knowledgeInventoryEntries = new Dictionary<string, KnowledgeInventoryRuntimeData>();
            }

            KnowledgeInventoryRuntimeData entry = null;
            // An id with no database entry still gets an empty inventory, so Knows returns false
            // and RevealKnowledge can add to it.
            if (!knowledgeInventoryEntries.TryGetValue(knowledgeInventoryId, out entry))
            {
                entry = new KnowledgeInventoryRuntimeData();
                KnowledgeInventoryDatabaseEntry kinventoryDBEntry = knowledgeInventoryDB.GetEntry(knowledgeInventoryId) as KnowledgeInventoryDatabaseEntry;
                if (kinventoryDBEntry != null)
                {
                    entry = new KnowledgeInventoryRuntimeData(kinventoryDBEntry);
                }

                // The entry is stored before saved data is requested, and the same object is
                // handed to GetSavegameData, so anything written into it is what the dictionary
                // holds.
                knowledgeInventoryEntries.Add(knowledgeInventoryId, entry);

                // Try to load existing savegame data
                if (savegameSystem.SavegameEntryExists(knowledgeInventoryId))
                {
                    savegameSystem.GetSavegameData(knowledgeInventoryId, entry);
                }
            }

            return knowledgeInventoryEntries[knowledgeInventoryId];
        }

        public bool Knows(string knowledgeInventoryId, string knowledgeId)
        {
            KnowledgeInventoryRuntimeData data = getEntry(knowledgeInventoryId);
            return data.knowledgeList.Contains(knowledgeId);
        }

        public void RevealKnowledge(string knowledgeInventoryId, string knowledgeId)
        {
            KnowledgeInventoryRuntimeData data = getEntry(knowledgeInventoryId);
            // Keeps the list free of duplicates.
            if (!data.knowledgeList.Contains(knowledgeId))
            {
                data.knowledgeList.Add(knowledgeId);
            }
        }

        #region SavegameEntry Implementation
        protected override void onSaveSavegame()
        {
            if (knowledgeInventoryEntries == null)
            {
                knowledgeInventoryEntries = new Dictionary<string, KnowledgeInventoryRuntimeData>();
            }

            // Only inventories accessed since the last load or unload are passed to
            // UpdateSavegameData.
            foreach (KeyValuePair<string, KnowledgeInventoryRuntimeData> entry in knowledgeInventoryEntries)
            {
                savegameSystem.UpdateSavegameData(entry.Key, entry.Value);
            }
        }

        protected override void onLoadSavegame()
        {
            // Dropping the cache makes the next getEntry reread from the newly loaded savegame.
            knowledgeInventoryEntries = null;
        }

        protected override void onUnloadSavegameData()
        {
            knowledgeInventoryEntries = null;
        }
        #endregion
    }
}
