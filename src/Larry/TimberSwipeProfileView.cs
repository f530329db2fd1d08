/*
 * Shows the profile currently on the swipe card. Name, age, user name and tagline are resolved
 * through the localisation system, and the picture through the profile-pictures database. Both are
 * cached in static fields on the first Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Actions;

namespace ZalveTec.Larry
{
	public class TimberSwipeProfileView : MonoBehaviour, CBComponent<LocalisationSystem>
	{
		[Header("References")]
		[SerializeField]
		private Image profileImaage = null;
		[SerializeField]
		private TextMeshProUGUI nameTextbox = null;
		[SerializeField]
		private TextMeshProUGUI userNameTextbox = null;
		[SerializeField]
		private TextMeshProUGUI taglineTextbox = null;

		private static LocalisationSystem localisationSystem = null;
		private static TimberProfilePicsDatabase timberProfilePicsDB = null;

		public void RegisterSystem(LocalisationSystem System)
		{
			TimberSwipeProfileView.localisationSystem = System;
		}

		void Awake()
		{
			if (localisationSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
			}

			if (timberProfilePicsDB == null)
			{
				timberProfilePicsDB = CBDatabaseManager.GetDatabase<TimberProfilePicsDatabase>();
			}
		}

		/// <summary>
		/// Requires at least one entry in data.pictureRefs. Only the first is used, as a full
		/// picture rather than the thumbnail used by match previews. Name and age are joined as
		/// "name, age", and the user name gets an "@" prefix.
		/// </summary>
		public void SetProfile(TimberProfileData data)
		{
			TimberProfilePicsDatabaseEntry picturesEntry = timberProfilePicsDB.GetEntry(data.pictureRefs[0]);
			profileImaage.sprite = picturesEntry.GetPicture();

			string realName = localisationSystem.GetText(data.realNameRef);
			string age = localisationSystem.GetText(data.ageRef);
			nameTextbox.SetText(string.Format("{0}, {1}", realName, age));

			string userName = localisationSystem.GetText(data.userNameRef);
			userNameTextbox.SetText(string.Format("@{0}", userName));

			string tagline = localisationSystem.GetText(data.taglineRef);
			taglineTextbox.SetText(tagline);
		}
	}
}
