/*
 * Builds the list of matched profiles as clickable previews and keeps a counter and per-profile
 * badges in step with pending match notifications. Awake fetches the systems and the picture
 * database into static caches and creates the collections. OnEnable subscribes to match and
 * notification events, and Start replays the matches already known. The KeyId dictionary prevents
 * a second preview for the same profile. Clicking a preview clears that profile's match
 * notifications and raises OnProfileSelectedEvent with its reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using ZalveTec.Systems;
using ZalveTec.Localisation;
using ZalveTec.Utils;
using ZalveTec.Databases;
using ZalveTec.InputModule;

namespace ZalveTec.Larry
{
	public class TimberMatchesView : MonoBehaviour, CBComponent<TimberSystem>, CBComponent<NotificationsSystem>, CBComponent<LocalisationSystem>
	{
		public delegate void ProfileDelegate(CBDatabaseRef profile);
		/// <summary>
		/// Raised after a preview is clicked, once that profile's notifications have been cleared.
		/// It may have no subscribers, so the raise is null-checked.
		/// </summary>
		public event ProfileDelegate OnProfileSelectedEvent;

		[Header("References")]
		[SerializeField]
		private PiPhoneNotificationDisplay matchNotificationDisplay = null;
		[SerializeField]
		private RectTransform matchProfilePreviewsParent = null;
        [SerializeField]
        private MoveEventRedirect matchMoveEventListener = null;

        [Header("Prefabs")]
        [SerializeField]
		private TimberProfilePreview matchProfilePreviewPrefab = null;

		/// <summary>
		/// Distinct match notifications currently pending; its Count is what the counter shows.
		/// </summary>
		private List<TimberProfileMatchedNotificationData> notifications;
		/// <summary>
		/// One preview per profile, keyed by the profile's KeyId.
		/// </summary>
		private Dictionary<string, TimberProfilePreview> matchProfilePreviews;
		/// <summary>
		/// Click delegate per preview, keyed by the preview's GetInstanceID.
		/// </summary>
		private Dictionary<int, UnityEngine.Events.UnityAction> matchProfilePreviewActions;

		private static TimberSystem timberSystem = null;
		private static NotificationsSystem notificationsSystem = null;
		private static LocalisationSystem localisationSystem = null;
		/// <summary>
		/// Shared by all instances and loaded on the first Awake that finds it null.
		/// </summary>
		private static TimberProfilePicsDatabase timberProfilePicsDB = null;

		public void RegisterSystem(TimberSystem System)
		{
			TimberMatchesView.timberSystem = System;
		}

		public void RegisterSystem(NotificationsSystem System)
		{
			TimberMatchesView.notificationsSystem = System;
		}

		public void RegisterSystem(LocalisationSystem System)
		{
			TimberMatchesView.localisationSystem = System;
		}

		void Awake()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}

			if (notificationsSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<NotificationsSystem>());
			}

			if (localisationSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
			}

			if (timberProfilePicsDB == null)
			{
				timberProfilePicsDB = CBDatabaseManager.GetDatabase<TimberProfilePicsDatabase>();
			}

			notifications = new List<TimberProfileMatchedNotificationData>();
			// The counter starts at zero and rises only through notification pushes received while
			// enabled.
			matchNotificationDisplay.UpdateCounter(0);

			matchProfilePreviews = new Dictionary<string, TimberProfilePreview>();
			matchProfilePreviewActions = new Dictionary<int, UnityEngine.Events.UnityAction>();
		}

		void Start()
		{
			// Matches made before this view existed are replayed here. OnEnable has already
			// subscribed, so a profile reported both ways still gets only one preview.
			List<CBDatabaseRef> matchedProfiles = timberSystem.GetMatches();
			foreach(CBDatabaseRef profile in matchedProfiles)
			{
				onTimberProfileMatchedEvent(profile);
			}
		}

		void OnEnable()
		{
			timberSystem.TimberProfileMatchedEvent += onTimberProfileMatchedEvent;
			notificationsSystem.NotificationPushEvent += onNotificationPushEvent;
			notificationsSystem.NotificationClearEvent += onNotificationClearEvent;
		}

		void OnDisable()
		{
			timberSystem.TimberProfileMatchedEvent -= onTimberProfileMatchedEvent;
			notificationsSystem.NotificationPushEvent -= onNotificationPushEvent;
			notificationsSystem.NotificationClearEvent -= onNotificationClearEvent;
		}

		void OnDestroy()
		{
			timberSystem.TimberProfileMatchedEvent -= onTimberProfileMatchedEvent;
			notificationsSystem.NotificationPushEvent -= onNotificationPushEvent;
			notificationsSystem.NotificationClearEvent -= onNotificationClearEvent;
		}
		
		/// <summary>
		/// Loads a thumbnail for each picture reference, in order, with capacity preset to the
		/// reference count. An empty list leaves the preview's current picture unchanged.
		/// </summary>
		private List<Sprite> getProfilePictures(TimberProfileData profileData)
		{
			List<Sprite> pictures = new List<Sprite>(profileData.pictureRefs.Count);
			foreach (CBDatabaseRef pictureRef in profileData.pictureRefs)
			{
				TimberProfilePicsDatabaseEntry entry = timberProfilePicsDB.GetEntry(pictureRef);
				pictures.Add(entry.GetPictureThumbnail());
			}
			return pictures;
		}

		private string getProfileRealName(TimberProfileData profileData)
		{
			return localisationSystem.GetText(profileData.realNameRef);
		}

		private string getProfileUserName(TimberProfileData profileData)
		{
			return localisationSystem.GetText(profileData.userNameRef);
		}

		private void onTimberProfileMatchedEvent(CBDatabaseRef profile)
		{
			TimberProfilePreview profilePreview;
			// Profiles that already have a preview fall through, so calling this repeatedly for
			// one profile does nothing extra.
			if (!matchProfilePreviews.TryGetValue(profile.KeyId, out profilePreview))
			{
				TimberProfileData profileData = timberSystem.GetProfileData(profile);

				profilePreview = Instantiate(matchProfilePreviewPrefab, matchProfilePreviewsParent);
				// The badge starts lit if a match notification for this profile was pushed before
				// the preview existed, because onNotificationPushEvent can only update previews
				// that are already in the dictionary.
				profilePreview.SetNotificationState(notificationsSystem.ExistsNotification<TimberProfileMatchedNotificationData>(d => { return d.Profile.KeyId == profile.KeyId; }));
				profilePreview.SetProfile(getProfilePictures(profileData), getProfileRealName(profileData), getProfileUserName(profileData));

				UnityEngine.Events.UnityAction action;
				// A fresh preview normally has no stored action, so one is built. The lambda
				// captures the profile, so a click reports the profile this preview was made for.
				if (!matchProfilePreviewActions.TryGetValue(profilePreview.GetInstanceID(), out action))
				{
					CBDatabaseRef tProfile = profile;
					action = () => { onProfileButtonSelectedEvent(tProfile); };
					matchProfilePreviewActions.Add(profilePreview.GetInstanceID(), action);
				}
				profilePreview.OnClick.AddListener(action);
				matchProfilePreviews.Add(profile.KeyId, profilePreview);
			}
		}

		private void onNotificationPushEvent(BaseNotificationData notificationData)
		{
			// Notifications of any other type are ignored by this view.
			TimberProfileMatchedNotificationData matchNotification = notificationData as TimberProfileMatchedNotificationData;
			if (matchNotification != null)
			{
				// Contains compares notification objects, so pushing the same notification twice
				// counts once. For example, push A, push A, push B leaves the counter at 2.
				if (!notifications.Contains(matchNotification))
				{
					notifications.Add(matchNotification);
					matchNotificationDisplay.UpdateCounter(notifications.Count);
				}

				TimberProfilePreview profilePreview;
				// If no preview exists yet, its badge is set from ExistsNotification when it is
				// built.
				if (matchProfilePreviews.TryGetValue(matchNotification.Profile.KeyId, out profilePreview))
				{
					profilePreview.SetNotificationState(true);
				}
			}
		}

		private void onNotificationClearEvent(BaseNotificationData notificationData)
		{
			TimberProfileMatchedNotificationData matchNotification = notificationData as TimberProfileMatchedNotificationData;
			if (matchNotification != null)
			{
				if (notifications.Contains(matchNotification))
				{
					// The counter is refreshed only when an entry was actually removed; clearing
					// an unknown notification leaves it unchanged.
					if (notifications.Remove(matchNotification))
					{
						matchNotificationDisplay.UpdateCounter(notifications.Count);
					}
				}

				TimberProfilePreview profilePreview;
				// The badge goes off whenever any match notification for this profile is cleared.
				if (matchProfilePreviews.TryGetValue(matchNotification.Profile.KeyId, out profilePreview))
				{
					profilePreview.SetNotificationState(false);
				}
			}
		}

		private void onProfileButtonSelectedEvent(CBDatabaseRef profile)
		{
			// Collects every pending match notification for the clicked profile by KeyId and
			// clears each one, so opening a match acknowledges all of its notifications.
			List<TimberProfileMatchedNotificationData> matchNotifications = notificationsSystem.GetNotifications(
				(TimberProfileMatchedNotificationData d) => { return d.Profile.KeyId == profile.KeyId; }
			);

			foreach (TimberProfileMatchedNotificationData matchNotification in matchNotifications)
			{
				notificationsSystem.ClearNotification(matchNotification);
			}

            if (OnProfileSelectedEvent != null)
            {
                OnProfileSelectedEvent(profile);
            }
		}
	}
}
