using System.Collections.Generic;

namespace ZalveTec.Larry 
{
	/// <summary>
	/// 	Content Data for a Content Savegame Entry.
	/// </summary>
	[System.Serializable]
	public class InventoryRuntimeData 
	{
		public List<string> itemRefs;

		/// <summary>
		/// 	Constructor.
		/// </summary>
		public InventoryRuntimeData() : base()
		{
			itemRefs = new List<string>();
		}
		
		public InventoryRuntimeData(InventoryDatabaseEntry dbEntry) : base()
		{
			itemRefs = new List<string>();
			foreach (var item in dbEntry.GetInitialItemsList()) {
				// Initial items listed twice in the database are kept once, so the list holds each
				// id at most once.
				if (!itemRefs.Contains(item.Item.KeyId)) {
					itemRefs.Add(item.Item.KeyId);
				}
			}
		}
	}
}
