/*
 * Base record for a notification: the constructor stores the app that sent it and gives the
 * instance a fresh GUID string as its id. Subclasses pick the app through the protected
 * constructor and add their own payload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Savegame;

namespace ZalveTec.Larry 
{
	[Serializable]
	public class BaseNotificationData:IEqualityComparer<BaseNotificationData> 
	{
		[SerializeField]
		private string id;

		[SerializeField]
		private NotificationsAppEnum senderApp;

		public NotificationsAppEnum SenderApp {
			get {
				return senderApp;
			}
		}

		protected BaseNotificationData(NotificationsAppEnum senderApp) 
		{
			this.senderApp = senderApp;
			this.id = Guid.NewGuid().ToString();
		}

		public bool Equals(BaseNotificationData x, BaseNotificationData y)
		{
			// Two notifications are equal under this comparer when their ids match, whatever their
			// sender or payload.
			return x.id == y.id;
		}

		public int GetHashCode(BaseNotificationData obj)
		{
			return obj.id.GetHashCode();
		}
	}
}
