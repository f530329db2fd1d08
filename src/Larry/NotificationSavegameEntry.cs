using UnityEngine;
using System;
using ZalveTec.Utils;
using System.Collections.Generic;
using System.Collections;
using ZalveTec.Savegame;

namespace ZalveTec.Larry
{
	/// <summary>
	/// 	Content Savegame Entry.
	/// </summary>
	[CreateAssetMenu (fileName = "NotificationSavegameEntry", 
	                  menuName = "Larry/Savegames/NotificationSavegameEntry")]
	public class NotificationSavegameEntry:ASavegameEntry 
	{	
		// Entry identification
		[SerializeField]
		[UniqueIdentifier]
		private string savegameID = null;
		
		// Savegame entry
		private NotificationSystemRuntimeData entry = null;
		
		// Private helper methods.
		private NotificationSystemRuntimeData getEntry() {

			if (entry == null) {
				entry = new NotificationSystemRuntimeData();
				if (savegameSystem.SavegameEntryExists(savegameID)) {
					savegameSystem.GetSavegameData(savegameID, entry);
				}
			}

			return entry;
		}
		
		public bool AddNotification(BaseNotificationData notification) {
			
			var data = getEntry();
			// Contains uses object equality here, so only the very same instance counts as a
			// duplicate.
			if (!data.Notifications.Contains(notification)) {
				data.Notifications.Add(notification);
				return true;
			} else {
				return false;
			}
		}
		
		public bool RemoveNotification(BaseNotificationData notification) {
			
			var data = getEntry();
			return data.Notifications.Remove(notification);
		}

		public IEnumerator GetEnumerator() {
			
			var data = getEntry();
			return ((List<BaseNotificationData>)data.Notifications).GetEnumerator();
		}

		public IEnumerable<BaseNotificationData> GetEnumerable() {

			var data = getEntry();
			// This returns the stored list itself; the system copies it before giving it out.
			return data.Notifications;
		}

		// OnSaveSavegame is called whenever the user saves a savegame.
		protected override void onSaveSavegame() {
			// entry is read from the savegame first if nothing was read since the last load.
			savegameSystem.UpdateSavegameData(savegameID, getEntry());
		}

		// OnLoadSavegame is called whenever the user loads a savegame.
		protected override void onLoadSavegame() {
			entry = null;
		}

		// OnUnloadSavegameData is called whenever the savegame data gets unloaded.
		protected override void onUnloadSavegameData() {
			entry = null;
		}
	}
}
