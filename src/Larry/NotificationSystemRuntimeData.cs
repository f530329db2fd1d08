using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Databases;
using ZalveTec.Savegame;

namespace ZalveTec.Larry 
{
	/// <summary>
	/// 	Content Data for a Content Savegame Entry.
	/// </summary>
	[System.Serializable]
	public class NotificationSystemRuntimeData 
	{
		// Savegame data
		[SerializeReference]
		public List<BaseNotificationData> Notifications;

		/// <summary>
		/// 	Constructor.
		/// </summary>
		public NotificationSystemRuntimeData() : base() 
		{
			// Starts empty, so getEntry never returns a null list even when no savegame data
			// exists.
			Notifications = new List<BaseNotificationData>();
		}
	}
}
