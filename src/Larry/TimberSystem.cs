/*
 * Central Timber component that other code and expression elements call to read or change Timber
 * state. Lists, swipe position and the enabled flag live in TimberSystemSavegameEntry, and
 * per-profile fields live in TimberProfilesSavegameEntry. This class converts CBDatabaseRef values
 * to their key IDs for those entries and back again. Most changes raise one of the events; for
 * example, TimberEnabledElement uses the enabled-state event to mark its expression dirty.
 */
using ZalveTec.Systems;
using ZalveTec.Databases;
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	/// <summary>
	/// RequireComponent keeps a SystemManager on the same GameObject, and only one TimberSystem may
	/// sit on it.
	/// </summary>
	[RequireComponent(typeof(SystemManager)), DisallowMultipleComponent]
	public class TimberSystem : CBSystem
	{
		public delegate void TimberEnableStateChangedDelegate(EnableStateEnum state);
		public event TimberEnableStateChangedDelegate TimberEnabledStateChangedEvent;

		public delegate void TimberProfileDelegate(CBDatabaseRef profile);
		public event TimberProfileDelegate TimberProfileChangedEvent;
		public event TimberProfileDelegate TimberProfileMatchedEvent;
		public event TimberProfileDelegate TimberProfileUnlockedEvent;

		public delegate void TimberProfileLocationDelegate(CBDatabaseRef profile, CBDatabaseRef location);
		public event TimberProfileLocationDelegate TimberProfileLocationChangedEvent;

		/// <summary>
		/// The player's own profile, returned by GetUserProfile.
		/// </summary>
		[Header("Config")]
		[SerializeField]
		[CBDatabaseRefType(typeof(TimberProfilesDatabase))]
		private CBDatabaseRef profile;

        /// <summary>
        /// The enabled state also depends on this system; see GetEnabledState.
        /// </summary>
        [Header("System dependencies")]
        [SerializeField]
        private PiSystem piSystem;

		[Header("Savegame Entries")]
		[SerializeField]
		private TimberSystemSavegameEntry systemData;
		[SerializeField]
		private TimberProfilesSavegameEntry profileData;

		/// <summary>
		/// Listeners are registered on enable and removed on both disable and destroy. Both
		/// savegame entries must be assigned in the inspector, or these calls throw.
		/// </summary>
		private void OnEnable()
		{
			systemData.RegisterListeners();
			profileData.RegisterListeners();
		}

		private void OnDisable()
		{
			systemData.DeregisterListeners();
			profileData.DeregisterListeners();
        }

		private void OnDestroy()
		{
			systemData.DeregisterListeners();
			profileData.DeregisterListeners();
        }

		/// <summary>
		/// The stored flag is what gets compared, but the event carries the combined state from
		/// GetEnabledState. Example: with piSystem disabled, switching Timber to Enable still
		/// raises the event with Disable.
		/// </summary>
		public void SetEnabledState(EnableStateEnum state)
		{
			EnableStateEnum oldState = systemData.GetTimberEnabled();
			if (oldState != state)
			{
				systemData.SetTimberEnabled(state);

				throwTimberEnableStateChangedEvent(GetEnabledState() ? EnableStateEnum.Enable : EnableStateEnum.Disable);
			}
		}

		/// <summary>
		/// True only when both piSystem and Timber's own flag are Enable.
		/// </summary>
		public bool GetEnabledState()
		{
			return (piSystem.GetEnabledState() == EnableStateEnum.Enable) && (systemData.GetTimberEnabled() == EnableStateEnum.Enable);
		}

		public CBDatabaseRef GetUserProfile()
		{
			return profile;
		}

		/// <summary>
		/// Unknown IDs still yield data, because the profile entry is built on demand.
		/// </summary>
		public TimberProfileData GetProfileData(CBDatabaseRef profile)
		{
			return profileData.GetProfile(profile.KeyId);
		}

		/// <summary>
		/// Returns the current swipe candidate without advancing, or null when no profile is
		/// unlocked.
		/// </summary>
		public CBDatabaseRef GetSwipeProfile()
		{
			String profileKeyID;
			if (systemData.GetSwipeProfile(out profileKeyID))
			{
				return new CBDatabaseRef(profileKeyID);
			}
			return null;
		}

        /// <summary>
        /// Advances the shuffled position one step first, then returns the profile at the new
        /// position.
        /// </summary>
        public CBDatabaseRef GetNextSwipeProfile()
        {
            String profileKeyID;
            if (systemData.GetNextSwipeProfile(out profileKeyID))
            {
                return new CBDatabaseRef(profileKeyID);
            }
            return null;
        }

		public List<CBDatabaseRef> GetMatches()
		{
			List<CBDatabaseRef> matches = new List<CBDatabaseRef>();
			List<String> matchedProfiles = systemData.GetMatchedProfiles();

			foreach(String matchKeyID in matchedProfiles)
			{
				matches.Add(new CBDatabaseRef(matchKeyID));
            }

            return matches;
        }

        /// <summary>
        /// Keeps the matched profiles whose current location key equals the given location's key.
        /// Each GetProfile call here also caches that profile.
        /// </summary>
        public List<CBDatabaseRef> GetLocalisedMatches(CBDatabaseRef location)
        {
            List<CBDatabaseRef> matches = new List<CBDatabaseRef>();
            List<String> matchedProfiles = systemData.GetMatchedProfiles();

			TimberProfileData timberProfileData;
            foreach (String matchKeyID in matchedProfiles)
            {
				timberProfileData = profileData.GetProfile(matchKeyID);
				if (timberProfileData != null && timberProfileData.locationRef.KeyId == location.KeyId)
				{
					matches.Add(new CBDatabaseRef(matchKeyID));
				}
            }

            return matches;
        }


		/// <summary>
		/// Reads the score through a freshly built TimberProfileData, so it reflects the latest
		/// SetProfileScore.
		/// </summary>
		public int GetProfileScore(CBDatabaseRef profile)
		{
			TimberProfileData timberProfileData = GetProfileData(profile);
			return timberProfileData.score;
		}

		/// <summary>
		/// Stores the score, then raises the profile-changed event for listeners.
		/// </summary>
		public void SetProfileScore(CBDatabaseRef timberProfile, int score)
		{
			profileData.SetProfileScore(timberProfile.KeyId, score);

			throwTimberProfileChangedEvent(timberProfile);
		}


		/// <summary>
		/// Membership test by key ID on the stored matched list.
		/// </summary>
		public bool IsProfileMatched(CBDatabaseRef profile)
		{
			List<String> matchedProfiles = systemData.GetMatchedProfiles();
			return matchedProfiles.Contains(profile.KeyId);
		}

		public bool IsProfileUnlocked(CBDatabaseRef profile)
		{
			List<String> unlockedProfiles = systemData.GetUnlockedProfile();
			return unlockedProfiles.Contains(profile.KeyId);
		}

		/// <summary>
		/// Skips profiles that are already matched, so the matched event fires once per profile.
		/// Matching also takes the profile out of the unlocked list and resets the swipe shuffle.
		/// </summary>
		public void MatchTimberProfile(CBDatabaseRef profile)
		{
			if (!IsProfileMatched(profile))
			{
				systemData.MatchProfile(profile.KeyId);

				throwTimberProfileMatchedEvent(profile);
			}
		}

		/// <summary>
		/// The unlocked event fires on every call, including when the entry leaves its lists
		/// unchanged because the profile was already unlocked or matched.
		/// </summary>
		public void UnlockTimberProfile(CBDatabaseRef timberProfile)
		{
			systemData.UnlockProfile(timberProfile.KeyId);

			throwTimberProfileUnlockedEvent(timberProfile);
		}

		/// <summary>
		/// Unlocks each list entry in order through UnlockTimberProfile, so one event is raised per
		/// entry.
		/// </summary>
		public void UnlockMultipleTimberProfiles(TimberProfileBatch batch)
		{
			TimberProfilesList list = batch.GetProfilesList();
            foreach (TimberProfilesListEntry entry in list)
            {
                UnlockTimberProfile(entry.Item);
            }
		}

    /// <summary>
    /// Replaces only the first picture; see TimberProfilesSavegameEntry.SetProfilePicture.
    /// </summary>
    public void SetTimberProfilePicture(CBDatabaseRef timberProfile, CBDatabaseRef profilePic)
        {
            profileData.SetProfilePicture(timberProfile.KeyId, profilePic.KeyId);
			throwTimberProfileChangedEvent(timberProfile);
        }

		public String GetTimberProfilePictureID(CBDatabaseRef timberProfile)
		{
			return profileData.GetProfilePictureID(timberProfile.KeyId);
		}

		/// <summary>
		/// Each setter below stores the new key ID, then raises the profile-changed event.
		/// </summary>
		public void SetTimberProfileRealName(CBDatabaseRef timberProfile, CBDatabaseRef realName)
		{
			profileData.SetProfileRealName(timberProfile.KeyId, realName.KeyId);
            throwTimberProfileChangedEvent(timberProfile);
        }

		public void SetTimberProfileUserName(CBDatabaseRef timberProfile, CBDatabaseRef userName)
		{
			profileData.SetProfileUserName(timberProfile.KeyId, userName.KeyId);
            throwTimberProfileChangedEvent(timberProfile);
        }

		public void SetTimberProfileJob(CBDatabaseRef timberProfile, CBDatabaseRef job)
		{
			profileData.SetProfileJob(timberProfile.KeyId, job.KeyId);
			throwTimberProfileChangedEvent(timberProfile);
        }

		public void SetTimberProfileAge(CBDatabaseRef timberProfile, CBDatabaseRef age)
		{
			profileData.SetProfileAge(timberProfile.KeyId, age.KeyId);
			throwTimberProfileChangedEvent(timberProfile);
        }

        public void SetTimberProfileSexualOrientation(CBDatabaseRef timberProfile, CBDatabaseRef sexualOrientation)
        {
            profileData.SetProfileSexualOrientation(timberProfile.KeyId, sexualOrientation.KeyId);
            throwTimberProfileChangedEvent(timberProfile);
        }

        public void SetTimberProfileFavouritePosition(CBDatabaseRef timberProfile, CBDatabaseRef favouritePosition)
        {
            profileData.SetProfileFavouritePosition(timberProfile.KeyId, favouritePosition.KeyId);
            throwTimberProfileChangedEvent(timberProfile);
        }

        public void SetTimberProfileGender(CBDatabaseRef timberProfile, CBDatabaseRef gender)
        {
            profileData.SetProfileGender(timberProfile.KeyId, gender.KeyId);
            throwTimberProfileChangedEvent(timberProfile);
        }

		public void SetTimberProfileTagline(CBDatabaseRef timberProfile, CBDatabaseRef tagline)
		{
			profileData.SetProfileTagline(timberProfile.KeyId, tagline.KeyId);
			throwTimberProfileChangedEvent(timberProfile);
        }

		/// <summary>
		/// Unlike the other setters, this raises the location event with both references instead of
		/// the profile-changed event.
		/// </summary>
		public void SetTimberProfileUnterLocation(CBDatabaseRef timberProfile, CBDatabaseRef unterLocation)
		{
			profileData.SetProfileUnterLocation(timberProfile.KeyId, unterLocation.KeyId);
			throwTimberProfileChangedLocation(timberProfile, unterLocation);
        }


		/// <summary>
		/// Each raise helper checks for null, because invoking an event with no subscribers would
		/// throw.
		/// </summary>
		private void throwTimberEnableStateChangedEvent(EnableStateEnum state)
		{
			if (TimberEnabledStateChangedEvent != null)
			{
				TimberEnabledStateChangedEvent.Invoke(state);
			}
		}

		private void throwTimberProfileChangedEvent(CBDatabaseRef profileRef)
		{
			if (TimberProfileChangedEvent != null)
			{
				TimberProfileChangedEvent.Invoke(profileRef);
			}
		}

		private void throwTimberProfileChangedLocation(CBDatabaseRef timberProfile, CBDatabaseRef unterLocation)
		{
			if (TimberProfileLocationChangedEvent != null)
			{
				TimberProfileLocationChangedEvent.Invoke(timberProfile, unterLocation);
			}
		}

		private void throwTimberProfileMatchedEvent(CBDatabaseRef profileRef)
		{
			if (TimberProfileMatchedEvent != null)
			{
				TimberProfileMatchedEvent.Invoke(profileRef);
			}
		}

		private void throwTimberProfileUnlockedEvent(CBDatabaseRef profileRef)
		{
			if (TimberProfileUnlockedEvent != null)
			{
				TimberProfileUnlockedEvent.Invoke(profileRef);
			}
		}

	}
} // End of Namespace
