namespace ZalveTec.Larry 
{
	/// <summary>
	/// 	Content Data for a Content Savegame Entry.
	/// </summary>
	[System.Serializable]
	public class InventorySystemRuntimeData 
	{

		// Savegame data
		public bool currentItemEquipped;
		/// <summary>
		/// It is read only while currentItemEquipped is true, and it is set to an empty string when
		/// cleared.
		/// </summary>
		public string currentItemId;

		/// <summary>
		/// 	Constructor.
		/// </summary>
		public InventorySystemRuntimeData() : base() {

		}
	}
}
