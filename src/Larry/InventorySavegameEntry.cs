/*
 * Keeps inventory item lists in memory, keyed by inventory id, and writes them to the savegame.
 * Each list is built on first access: it starts from the inventory database's initial items, and
 * saved data for that id, if any, is then read into it. Saving writes every loaded list back;
 * loading or unloading drops the cache, so lists are rebuilt from the new data on next access.
 */
using System.Collections.Generic;
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Savegame;

namespace ZalveTec.Larry {
	
	[CreateAssetMenu(fileName = "InventorySavegameEntry", 
	                 menuName = "Larry/Savegames/InventorySavegameEntry")]
	public class InventorySavegameEntry : ASavegameEntry {
		
		// Runtime data of the loaded inventories.
		private Dictionary<string, InventoryRuntimeData> inventoryEntries = null;
		
		// Game databases.
		private static InventoryDatabase _inventoryDB = null;
		/// <summary>
		/// Looked up once from the database manager and then shared by every instance, since the
		/// backing field is static.
		/// </summary>
		private static InventoryDatabase inventoryDB {
			get {
				if (_inventoryDB == null) {
					_inventoryDB = CBDatabaseManager.GetDatabase<InventoryDatabase>();
				}
				return _inventoryDB;
			}
		}
		
		private InventoryRuntimeData getInventoryEntry(string inventoryId) {
			if (inventoryEntries == null) {
				inventoryEntries = new Dictionary<string, InventoryRuntimeData>();
			}
			InventoryRuntimeData inventory;
			// On a miss the list starts empty, or from the database's initial items when the id
			// resolves to an InventoryDatabaseEntry; saved data, when present, is then read into
			// that same cached object.
			if (!inventoryEntries.TryGetValue(inventoryId, out inventory))
			{
				inventory = new InventoryRuntimeData();
				
				var dbEntry = inventoryDB.GetEntry(inventoryId) as InventoryDatabaseEntry;
				if (dbEntry != null) {
					inventory = new InventoryRuntimeData(dbEntry);
				}
				inventoryEntries.Add(inventoryId, inventory);

				if (savegameSystem.SavegameEntryExists(inventoryId)) {
					savegameSystem.GetSavegameData(inventoryId, inventory);
				}
			}
			return inventoryEntries[inventoryId];
		}
		
		// Interface methods
		public void AddItem(string inventoryId, string itemId) {
			InventoryRuntimeData inventory = getInventoryEntry(inventoryId);
			if (!inventory.itemRefs.Contains(itemId))
			{
				inventory.itemRefs.Add(itemId);
			}
		}
		
		public void RemoveItem(string inventoryId, string itemId) {
			InventoryRuntimeData inventory = getInventoryEntry(inventoryId);
			inventory.itemRefs.Remove(itemId);
		}

		public void RemoveAllItems(string inventoryId) {
			InventoryRuntimeData inventory = getInventoryEntry(inventoryId);
			inventory.itemRefs.Clear();
		}
		
		public List<string> GetAllItems(string inventoryId) {
			InventoryRuntimeData inventory = getInventoryEntry(inventoryId);
			// Returns the cached list itself, so changes a caller makes to it alter the stored
			// inventory.
			return inventory.itemRefs;
		}
		
		public bool ContainsItem(string inventoryId, string itemId) {
			InventoryRuntimeData inventory = getInventoryEntry(inventoryId);
			return inventory.itemRefs.Contains(itemId);
		}
		
		public InventoryComponent GetInventoryComponent(string inventoryId) {

			var dbEntry = inventoryDB.GetEntry(inventoryId) as InventoryDatabaseEntry;
			if (dbEntry != null) {
				return dbEntry.GetInventoryPrefab();
			}
			return null;
		}

		// OnSaveSavegame is called whenever the user saves a savegame.
		protected override void onSaveSavegame() {

			if (inventoryEntries == null) {
				inventoryEntries = new Dictionary<string, InventoryRuntimeData>();
			}

			foreach (var entry in inventoryEntries) {
				savegameSystem.UpdateSavegameData(entry.Key, entry.Value);
			}
		}

		// OnLoadSavegame is called whenever the user loads a savegame.
		protected override void onLoadSavegame() {

			// Dropping the cache makes the next access rebuild each list from the newly loaded
			// savegame.
			inventoryEntries = null;
		}

		// OnUnloadSavegameData is called whenever the savegame data gets unloaded.
		protected override void onUnloadSavegameData() {

			inventoryEntries = null;
		}
	}
}
