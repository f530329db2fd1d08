/*
 * Notification holding a matched Timber profile reference, tagged with the Timber app; the
 * notifications system pushes one when a profile match event fires.
 */
using System;
using UnityEngine;

using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[Serializable]
	public class TimberProfileMatchedNotificationData : BaseNotificationData
	{
		[SerializeField]
		private CBDatabaseRef profile;

		public CBDatabaseRef Profile { 
			get {
				return profile;
			}
		}

		public TimberProfileMatchedNotificationData(CBDatabaseRef profile) : base(NotificationsAppEnum.Timber)
		{
			this.profile = profile;
		}
	}
}
