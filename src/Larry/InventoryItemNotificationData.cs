/*
 * Notification naming an inventory and an item, always tagged with the Inventory app; the
 * notifications system builds one when an item is added and matches it by these two references
 * when the item is removed.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Savegame;

namespace ZalveTec.Larry
{
	[System.Serializable]
	public class InventoryItemNotificationData : BaseNotificationData
	{
		[SerializeField]
		private CBDatabaseRef inventory;

		public CBDatabaseRef Inventory { 
			get {
				return inventory;
			}
		}

		[SerializeField]
		private CBDatabaseRef item;

		public CBDatabaseRef Item { 
			get {
				return item;
			}
		}

		public InventoryItemNotificationData(
			CBDatabaseRef inventory
			, CBDatabaseRef item
		) : base(NotificationsAppEnum.Inventory)
		{
			this.inventory = inventory;
			this.item = item;
		}
	}
}
