/*
 * Fills a full profile card's image and text fields from values that are already resolved. Only
 * the first picture is shown, and an empty picture list keeps whatever sprite the image already
 * had.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZalveTec.Larry
{
	public class TimberProfile : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		private Image profileImage = null;
		[SerializeField]
		private TextMeshProUGUI nameTextbox = null;
		[SerializeField]
		private TextMeshProUGUI userNameTextbox = null;
		[SerializeField]
		private TextMeshProUGUI jobTextbox = null;
		[SerializeField]
		private TextMeshProUGUI favouritePositionTextbox = null;
		[SerializeField]
		private TextMeshProUGUI genderTextbox = null;
		[SerializeField]
		private TextMeshProUGUI taglineTextbox = null;
		[SerializeField]
		private TextMeshProUGUI scoreTextbox = null;

		public void SetProfile(List<Sprite> pictures, string realName, string userName, string job, string age, string sexualOrientation, string favouritePosition, string gender, string tagline, int score)
		{
			if (pictures.Count > 0)
			{
				profileImage.sprite = pictures[0];
			}
			scoreTextbox.SetText(string.Format("{0}", score));
			nameTextbox.SetText(string.Format("{0}, {1}", realName, age));
			userNameTextbox.SetText(string.Format("@{0}", userName));
			taglineTextbox.SetText(tagline);
			genderTextbox.SetText(string.Format("{0}, {1}", gender, sexualOrientation));
			jobTextbox.SetText(job);
			favouritePositionTextbox.SetText(favouritePosition);
		}
	}
}
