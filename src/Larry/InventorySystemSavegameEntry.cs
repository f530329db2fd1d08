using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Savegame;
using ZalveTec.Utils;

namespace ZalveTec.Larry {
	
	/// <summary>
	/// 	Content Savegame Entry.
	/// </summary>
	[CreateAssetMenu (fileName = "InventorySystemSavegameEntry", 
	                  menuName = "Larry/Savegames/InventorySystemSavegameEntry")]
	public class InventorySystemSavegameEntry : ASavegameEntry 
	{
		
		// Entry identification
		[SerializeField]
		[UniqueIdentifier]
		private string savegameID = null;
		
		// Game databases.
		private InventoryDatabase inventoryDB = null;
		
		// Savegame entry
		private InventorySystemRuntimeData entry = null;
		
		// Private helper methods.
		private InventorySystemRuntimeData getEntry() {
			// The entry is created and loaded on first use, and again after every load or unload
			// resets it to null.
			if (entry == null) {
				entry = new InventorySystemRuntimeData();
				if (savegameSystem.SavegameEntryExists(savegameID)) {
					savegameSystem.GetSavegameData(savegameID, entry);
				}
			}

			return entry;
		}
		
		// Interface methods
		public void SetCurrentItem(string itemId) {

			var data = getEntry();
			data.currentItemEquipped = true;
			data.currentItemId = itemId;
		}

		public void ClearCurrentItem() {

			var data = getEntry();
			data.currentItemEquipped = false;
			// Callers must check IsCurrentItemSet first, because the id alone does not show
			// whether an item is equipped.
			data.currentItemId = string.Empty;
		}
		
		public string GetCurrentItem() {
			
			var data = getEntry();
			return data.currentItemId;
		}

		public bool IsCurrentItemSet() {
			
			var data = getEntry();
			return data.currentItemEquipped;
		}

		// OnSaveSavegame is called whenever the user saves a savegame.
		protected override void onSaveSavegame() {
			// entry is read from the savegame first if nothing was read since the last load.
			savegameSystem.UpdateSavegameData(savegameID, getEntry());
		}

		// OnLoadSavegame is called whenever the user loads a savegame.
		protected override void onLoadSavegame() {
			// The next getEntry call reads the newly loaded savegame instead of stale state.
			entry = null;
		}

		// OnUnloadSavegameData is called whenever the savegame data gets unloaded.
		protected override void onUnloadSavegameData() {
			entry = null;
		}
	}
}
