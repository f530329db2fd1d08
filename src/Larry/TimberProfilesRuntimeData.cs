/*
 * Serializable per-profile state stored in the savegame: string keys for each displayed field,
 * plus an integer score.
 */
using System;
using System.Collections.Generic;

namespace ZalveTec.Larry
{
	[Serializable]
	public class TimberProfilesRuntimeData
	{
		public List<String> picturesIDs;
		public String realNameID;
		public String userNameID;
		public String jobID;
		public String ageID;
		public String sexualOrientationID;
		public String favouritePositionID;
		public String genderID;
		public String taglineID;
		public String locationID;
		public int score;

		/// <summary>
		/// Empty container that saved data is read into; the picture list starts empty rather than
		/// null.
		/// </summary>
		public TimberProfilesRuntimeData()
		{
			picturesIDs = new List<String>();
		}

		/// <summary>
		/// Seeds a profile from its database defaults by copying each reference's KeyId. The
		/// picture list starts with only the default picture.
		/// </summary>
		public TimberProfilesRuntimeData(TimberProfilesDatabaseEntry dbEntry)
		{
			picturesIDs = new List<String>() { dbEntry.DefaultProfilePicture.KeyId };
			realNameID = dbEntry.RealName.KeyId;
			userNameID = dbEntry.UserName.KeyId;
			jobID = dbEntry.Job.KeyId;
			ageID = dbEntry.Age.KeyId;
			sexualOrientationID = dbEntry.SexualOrientation.KeyId;
			favouritePositionID = dbEntry.FavouritePosition.KeyId;
			genderID = dbEntry.Gender.KeyId;
			taglineID = dbEntry.Tagline.KeyId;
			locationID = dbEntry.InitialLocationRef.KeyId;
			score = dbEntry.InitialScore;
		}
	}
}
