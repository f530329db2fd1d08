/*
 * A compact, clickable entry for one matched profile, showing the first picture, the real name,
 * the @-prefixed user name and a notification badge that its owner switches on or off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
	[RequireComponent(typeof(Button))]
	public class TimberProfilePreview : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		private Button button = null;
		[SerializeField]
		private Image pictureImage = null;
		[SerializeField]
		private global::TMPro.TextMeshProUGUI realNameTextbox = null;
		[SerializeField]
		private global::TMPro.TextMeshProUGUI userNameTextbox = null;
		[Space]
		[SerializeField]
		private GameObject notificationObject = null;

		/// <summary>
		/// Exposes the button's own click event, so callers add listeners to it directly.
		/// </summary>
		public Button.ButtonClickedEvent OnClick
		{
			get { return button.onClick; }
		}

		public void SetProfile(List<Sprite> pictures, string realName, string userName)
		{
			if (pictures.Count > 0)
			{
				pictureImage.sprite = pictures[0];
			}
			realNameTextbox.SetText(realName);
			userNameTextbox.SetText(string.Format("@{0}", userName));
		}

		public void SetNotificationState(bool state)
		{
			notificationObject.SetActive(state);
		}
	}
}
