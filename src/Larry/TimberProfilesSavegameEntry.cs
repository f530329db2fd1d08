/*
 * Keeps the editable state of every Timber profile as one TimberProfilesRuntimeData per profile
 * ID, each saved under its own profile ID as the savegame key. Every read or write goes through
 * getProfileEntry, which builds a profile on first use from its database defaults, overlays any
 * saved copy and caches it. GetProfile turns the cached strings into CBDatabaseRef values, while
 * the Set methods change only the cached copy. onSaveSavegame writes the cache back, and loading
 * or unloading a savegame clears it so the next access reads fresh data.
 */
using UnityEngine;
using ZalveTec.Savegame;
using System.Collections.Generic;
using System;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[CreateAssetMenu(fileName = "TimberProfilesSavegameEntry", menuName = "Larry/Savegames/TimberProfilesSavegameEntry")]
	public class TimberProfilesSavegameEntry : ASavegameEntry
	{
		/// <summary>
		/// Cache of profiles touched since the last load, keyed by profile ID. It is null until
		/// first use and again after a load or unload.
		/// </summary>
		private Dictionary<String, TimberProfilesRuntimeData> profileEntries;

        private static TimberProfilesDatabase _timberProfileDB;
        /// <summary>
        /// Looked up once through CBDatabaseManager and kept for all instances.
        /// </summary>
        private static TimberProfilesDatabase timberProfileDB
        {
            get
            {
                if (_timberProfileDB == null)
                {
                    _timberProfileDB = CBDatabaseManager.GetDatabase<TimberProfilesDatabase>();
                }
                return _timberProfileDB;
            }
        }

        /// <summary>
        /// Database defaults are applied first, then any saved copy stored under the same ID is
        /// read into that same object. An ID missing from the database starts with null string
        /// fields, an empty picture list and score 0.
        /// </summary>
        private TimberProfilesRuntimeData getProfileEntry(String profileID)
        {
            if (profileEntries == null)
            {
                profileEntries = new Dictionary<String, TimberProfilesRuntimeData>();
            }

            TimberProfilesRuntimeData entry;
            bool hasEntry = profileEntries.TryGetValue(profileID, out entry);
            if (!hasEntry)
            {
                entry = new TimberProfilesRuntimeData();

                TimberProfilesDatabaseEntry dbEntry = timberProfileDB.GetEntry(profileID) as TimberProfilesDatabaseEntry;
                if (dbEntry != null)
                {
                    entry = new TimberProfilesRuntimeData(dbEntry);
                }

                profileEntries.Add(profileID, entry);

                if (savegameSystem.SavegameEntryExists(profileID))
                {
                    savegameSystem.GetSavegameData(profileID, entry);
                }
            }

            return entry;
        }

        /// <summary>
        /// Converts a picture ID to a CBDatabaseRef; it is static so one delegate serves every
        /// ConvertAll call.
        /// </summary>
        private static Converter<String, CBDatabaseRef> ps = (x) => new CBDatabaseRef(x);
		/// <summary>
		/// Builds a fresh TimberProfileData on each call. ConvertAll makes a new picture list, so
		/// editing the result does not change the cached profile.
		/// </summary>
		public TimberProfileData GetProfile(String profileID)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);

            TimberProfileData timberProfileData = new TimberProfileData()
            {
                pictureRefs = profileData.picturesIDs.ConvertAll(ps),
                realNameRef = new CBDatabaseRef(profileData.realNameID),
                userNameRef = new CBDatabaseRef(profileData.userNameID),
                jobRef = new CBDatabaseRef(profileData.jobID),
                ageRef = new CBDatabaseRef(profileData.ageID),
                sexualOrientationRef = new CBDatabaseRef(profileData.sexualOrientationID),
                favouritePositionRef = new CBDatabaseRef(profileData.favouritePositionID),
                genderRef = new CBDatabaseRef(profileData.genderID),
                taglineRef = new CBDatabaseRef(profileData.taglineID),
                locationRef = new CBDatabaseRef(profileData.locationID),
                score = profileData.score,
            };
			return timberProfileData;
		}

		/// <summary>
		/// Only the first picture is replaced and later pictures stay. With an empty list, the ID
		/// becomes the first entry.
		/// </summary>
		public void SetProfilePicture(String profileID, String profilePictureID)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);

            if (profileData.picturesIDs.Count >= 1)
            {
                profileData.picturesIDs[0] = profilePictureID;
            }
            else
            {
                profileData.picturesIDs.Add(profilePictureID);
            }
		}

        /// <summary>
        /// Reads index 0, so the profile must hold at least one picture ID; profiles seeded from
        /// the database start with one.
        /// </summary>
        public String GetProfilePictureID(String profileID)
        {
            TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
            return profileData.picturesIDs[0];
        }

		/// <summary>
		/// Each setter below goes through getProfileEntry, so it first builds the whole profile,
		/// and that profile is written on the next save.
		/// </summary>
		public void SetProfileRealName(String profileID, String realNameID)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
			profileData.realNameID = realNameID;
		}

		public void SetProfileUserName(String profileID, String profileNameID)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
			profileData.userNameID = profileNameID;
		}

		public void SetProfileJob(String profileID, String jobNameID)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
			profileData.jobID = jobNameID;
		}

		public void SetProfileAge(String profileID, String ageID)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
            profileData.ageID = ageID;
        }

        public void SetProfileSexualOrientation(String profileID, String sexualOrientaionID)
        {
            TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
            profileData.sexualOrientationID = sexualOrientaionID;
        }

        public void SetProfileFavouritePosition(String profileID, String favouritePositionID)
        {
            TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
            profileData.favouritePositionID = favouritePositionID;
        }

        public void SetProfileGender(String profileID, String genderID)
        {
            TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
            profileData.genderID = genderID;
        }

		public void SetProfileTagline(String profileID, String profileTaglineID)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
			profileData.taglineID = profileTaglineID;
		}



		public void SetProfileUnterLocation(String profileID, String profileLocationID)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
			profileData.locationID = profileLocationID;
		}

		public void SetProfileScore(String profileID, int score)
		{
			TimberProfilesRuntimeData profileData = getProfileEntry(profileID);
			profileData.score = score;
		}

		/// <summary>
		/// Only cached profiles are written; profiles not read since the last load are left as
		/// stored. Creating the empty dictionary lets the loop run with nothing to write.
		/// </summary>
		protected override void onSaveSavegame()
		{
			if (profileEntries == null)
			{
				profileEntries = new Dictionary<string, TimberProfilesRuntimeData>();
			}

			foreach (KeyValuePair<String, TimberProfilesRuntimeData> kvp in profileEntries)
			{
				savegameSystem.UpdateSavegameData(kvp.Key, kvp.Value);
			}
		}

		/// <summary>
		/// Dropping the cache makes the next access rebuild each profile from the newly loaded
		/// savegame.
		/// </summary>
		protected override void onLoadSavegame() 
		{
			profileEntries = null;
		}

		/// <summary>
		/// Clears the cache so no profile state from the unloaded savegame remains.
		/// </summary>
		protected override void onUnloadSavegameData()
		{
			profileEntries = null;
		}
	}

	// End of Namespace
}
