/*
 * Shows its own GameObject only while the notification count is positive; a count of zero or below
 * hides it.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
	public class PiPhoneNotificationDisplay : MonoBehaviour
	{
		public void UpdateCounter(int notificationCount)
		{
			gameObject.SetActive(notificationCount > 0);
		}
	}
}
