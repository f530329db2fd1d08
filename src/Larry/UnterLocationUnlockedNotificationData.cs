/*
 * Notification holding an unlocked Unter location reference, tagged with the Unter app; the
 * notifications system pushes one when a location unlock event fires.
 */
using System;
using UnityEngine;

using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[Serializable]
	public class UnterLocationUnlockedNotificationData : BaseNotificationData
	{
		[SerializeField]
		private CBDatabaseRef location;

		public CBDatabaseRef Location { 
			get {
				return location;
			}
		}

		public UnterLocationUnlockedNotificationData(CBDatabaseRef location) : base(NotificationsAppEnum.Unter)
		{
			this.location = location;
		}
	}
}
