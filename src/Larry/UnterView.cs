/*
 * Phone-app screen for Unter with one button per configured location: it hides buttons of locked
 * locations, places matched profile markers on them and flags ones with pending unlock
 * notifications. Awake resolves the shared systems and builds per-location button and click-action
 * maps. Start fills every view, replays existing notifications and snaps the panel to its hidden
 * state. While enabled it listens to unlock, profile-location, match, notification and
 * input-device events and refreshes only the locations affected. Showing and hiding slide the
 * panel between two anchors while fading its canvas group.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using ZalveTec.Utils;
using InControl;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    public class UnterView : AInterfaceView,
        CBComponent<PiPhoneSystem>,
        CBComponent<UnterSystem>,
        CBComponent<TimberSystem>,
        CBComponent<NotificationsSystem>,
        CBComponent<InputSystem>
    {
        /// <summary>
        /// Inspector pairing of a location reference with its button; the reference's KeyId is the
        /// key for every per-location dictionary.
        /// </summary>
        [Serializable]
        public class LocationView
        {
            [SerializeField, CBDatabaseRefType(typeof(UnterLocationsDatabase))] private CBDatabaseRef locationRef;
            [SerializeField] private UnterLocationButton button;

            public CBDatabaseRef Location => locationRef;
            public UnterLocationButton Button => button;
        }

        [Header("References")]
        [SerializeField] private RectTransform appTransform = default;
        [SerializeField] private CanvasGroup appGroup = default;
        [Space]
        [SerializeField] 
        [ReorderableList(listLabel: true)]
        private UnterLocationViewList locationViews;
        [Header("Config")]
        [SerializeField] private RectTransform standbyPosition;
        [SerializeField] private RectTransform activePosition;
        [Space]
        [SerializeField] private float activateDuration = default;
        [SerializeField] private float deactivateDuration = default;
        /// <summary>
        /// Location whose button takes selection under non-pointer input; if no view has this id,
        /// nothing is selected.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(UnterLocationsDatabase))] private CBDatabaseRef selectedLocationRef;

        /// <summary>
        /// Filled once in Awake from locationViews; two views with the same location id make
        /// Dictionary.Add throw there.
        /// </summary>
        private Dictionary<string, UnterLocationButton> locationButtonDict;
        /// <summary>
        /// Keeps the exact delegate per location so OnDisable and OnDestroy can remove what
        /// OnEnable added; a newly created lambda would not match.
        /// </summary>
        private Dictionary<string, UnityEngine.Events.UnityAction> locationButtonActionDict;
        /// <summary>
        /// Profile id to the id of the location whose view last listed that profile, used to
        /// refresh the old location when a profile moves or matches.
        /// </summary>
        private Dictionary<string, string> matchLocationButtonDict;

#region EDITOR ----------------------------------------------------------------

        [Serializable]
        public class UnterLocationViewList : ReorderableList<LocationView> { }

#endregion --------------------------------------------------------------------

#region SYSTEMS ---------------------------------------------------------------

        /// <summary>
        /// Static, so all instances share these; Awake fills any that are still null.
        /// </summary>
        static PiPhoneSystem piPhoneSystem;
        static UnterSystem unterSystem;
        static TimberSystem timberSystem;
        static NotificationsSystem notificationSystem;
        static InputSystem inputSystem;

        public void RegisterSystem(PiPhoneSystem System) => piPhoneSystem = System;

        public void RegisterSystem(UnterSystem System) => unterSystem = System;

        public void RegisterSystem(TimberSystem System) => timberSystem = System;

        public void RegisterSystem(NotificationsSystem System) => notificationSystem = System;

        public void RegisterSystem(InputSystem System) => inputSystem = System;

#endregion --------------------------------------------------------------------

#region INITIALIZATIONS -------------------------------------------------------

        /// <summary>
        /// Unity runs Awake before OnEnable, which needs these systems and dictionaries to
        /// subscribe.
        /// </summary>
        void Awake()
        {
            if(piPhoneSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PiPhoneSystem>());
            }
            if (unterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            }
            if (timberSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<TimberSystem>());
            }
            if (notificationSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<NotificationsSystem>());
            }
            if (inputSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InputSystem>());
            }

            locationButtonDict = new Dictionary<string, UnterLocationButton>();
            locationButtonActionDict = new Dictionary<string, UnityEngine.Events.UnityAction>();
            foreach (LocationView locationView in locationViews)
            {
                CBDatabaseRef locationRef = locationView.Location;
                // Each lambda captures its own locationRef, so a click submits that view's
                // location.
                UnityEngine.Events.UnityAction action = () => onUnterLocationButtonSubmitted(locationRef);
                locationButtonActionDict.Add(locationView.Location.KeyId, action);
                locationButtonDict.Add(locationView.Location.KeyId, locationView.Button);
            }
            // Empty until Start and later events call updateLocationView.
            matchLocationButtonDict = new Dictionary<string, string>();
        }

        void Start()
        {
            // Start runs after OnEnable, so event handlers are already attached when views are
            // first filled.
            foreach(LocationView locationView in locationViews)
            {
                updateLocationView(locationView.Location);
            }

            /* Notifications */
            List<UnterLocationUnlockedNotificationData> locationNotifications = 
                notificationSystem.GetNotifications<UnterLocationUnlockedNotificationData>();
            foreach(UnterLocationUnlockedNotificationData notification in locationNotifications)
            {
                onNotificationPushEvent(notification);
            }

            // Running the zero-length hide tween to completion in one loop places the panel at
            // standby, faded out, without waiting any frames.
            SetInputFocus(false);
            IEnumerator operation = hideInterface(0.0f);
            while (operation.MoveNext()) { }
        }

#endregion --------------------------------------------------------------------

#region EVENT OBSERVERS -------------------------------------------------------

        /// <summary>
        /// Button listeners are added on each enable and removed on each disable, so repeated
        /// enable cycles do not stack handlers.
        /// </summary>
        void OnEnable()
        {
            unterSystem.UnterLocationUnlockedEvent += onUnterLocationUnlockedEvent;
            timberSystem.TimberProfileLocationChangedEvent += onTimberMatchChangedLocationEvemt;
            timberSystem.TimberProfileMatchedEvent += onTimberProfileMatchedEvent;
            notificationSystem.NotificationPushEvent += onNotificationPushEvent;
            notificationSystem.NotificationClearEvent += onNotificationClearEvent;
            inputSystem.InputDeviceChangedEvent += onInputDeviceChangedEvent;

            foreach (KeyValuePair<string, UnityEngine.Events.UnityAction> kvp in locationButtonActionDict)
            {
                UnterLocationButton locationButton = null;
                if(locationButtonDict.TryGetValue(kvp.Key, out locationButton))
                {
                    locationButton.Button.onClick.AddListener(kvp.Value);
                }
            }
        }

        void OnDisable()
        {
            unterSystem.UnterLocationUnlockedEvent -= onUnterLocationUnlockedEvent;
            timberSystem.TimberProfileLocationChangedEvent -= onTimberMatchChangedLocationEvemt;
            timberSystem.TimberProfileMatchedEvent -= onTimberProfileMatchedEvent;
            notificationSystem.NotificationPushEvent -= onNotificationPushEvent;
            notificationSystem.NotificationClearEvent -= onNotificationClearEvent;
            inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;

            foreach (KeyValuePair<string, UnityEngine.Events.UnityAction> kvp in locationButtonActionDict)
            {
                UnterLocationButton locationButton = null;
                if (locationButtonDict.TryGetValue(kvp.Key, out locationButton))
                {
                    locationButton.Button.onClick.RemoveListener(kvp.Value);
                }
            }
        }

        /// <summary>
        /// Repeats the removals from OnDisable; removing a handler that is not attached leaves a C#
        /// event unchanged.
        /// </summary>
        void OnDestroy()
        {
            unterSystem.UnterLocationUnlockedEvent -= onUnterLocationUnlockedEvent;
            timberSystem.TimberProfileLocationChangedEvent -= onTimberMatchChangedLocationEvemt;
            timberSystem.TimberProfileMatchedEvent -= onTimberProfileMatchedEvent;
            notificationSystem.NotificationPushEvent -= onNotificationPushEvent;
            notificationSystem.NotificationClearEvent -= onNotificationClearEvent;
            inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;

            foreach (KeyValuePair<string, UnityEngine.Events.UnityAction> kvp in locationButtonActionDict)
            {
                UnterLocationButton locationButton = null;
                if (locationButtonDict.TryGetValue(kvp.Key, out locationButton))
                {
                    locationButton.Button.onClick.RemoveListener(kvp.Value);
                }
            }
        }

#endregion --------------------------------------------------------------------

#region ABSTRACT IMPLEMENTATION -----------------------------------------------

        /// <summary>
        /// Interactive when a pointer is active or the view has focus, and input is not disabled.
        /// For example, a controller user without focus gets a non-interactable panel.
        /// </summary>
        protected override void updateInteractableState()
        {
            appGroup.interactable = (InputSystem.IsPointerActive || inputFocus) && inputDisabled == false;
        }

        /// <summary>
        /// Selection is set only when no pointer is active, the view has focus and
        /// selectedLocationRef has a button.
        /// </summary>
        protected override void updateSelectedGameObject()
        {
            UnterLocationButton locationButton = null;
            if(!InputSystem.IsPointerActive 
                && inputFocus
                && locationButtonDict.TryGetValue(selectedLocationRef.KeyId, out locationButton))
            {
                EventSystem.current.SetSelectedGameObject(locationButton.Button.gameObject);
            }
        }

#endregion --------------------------------------------------------------------

#region INTERFACE -------------------------------------------------------------

        /// <summary>
        /// Returns the tween enumerator for the caller to run; any state other than Show or Hide
        /// returns null.
        /// </summary>
        public override IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState)
        {
            switch (visibilityState)
            {
                case VisibilityStateEnum.Show:
                return showInterface(activateDuration);

                case VisibilityStateEnum.Hide:
                return hideInterface(deactivateDuration);

                default:
                return null;
            }
        }

#endregion --------------------------------------------------------------------

#region IMPLEMENTATION --------------------------------------------------------
        
        /// <summary>
        /// Both tweens run in parallel for the same duration: the panel moves from standby to
        /// active with EaseOutQuart while alpha goes from 0 to 1.
        /// </summary>
        private IEnumerator showInterface(float duration)
        {
            return TweenOperations.runParallelOperations(
                TweenOperations.translateAnchoredPosition(appTransform, standbyPosition.anchoredPosition, activePosition.anchoredPosition,
                    duration, Easing.Type.EaseOutQuart),
                TweenOperations.fadeCanvasGroup(appGroup, 0.0f, 1.0f, duration)
            );
        }

        /// <summary>
        /// Mirror of showInterface: active to standby while alpha goes from 1 to 0.
        /// </summary>
        private IEnumerator hideInterface(float duration)
        {
            return TweenOperations.runParallelOperations(
                TweenOperations.translateAnchoredPosition(appTransform, activePosition.anchoredPosition, standbyPosition.anchoredPosition,
                    duration, Easing.Type.EaseOutQuart),
                TweenOperations.fadeCanvasGroup(appGroup, 1.0f, 0.0f, duration)
            );
        }

        /// <summary>
        /// Records this location as the current one for each of its matches, even when the location
        /// has no button, then shows the button only if the location is unlocked and refills its
        /// markers in the order the matches were returned. Profiles that left this location keep
        /// their old mapping until another location lists them.
        /// </summary>
        private void updateLocationView(CBDatabaseRef locationRef)
        {
            List<CBDatabaseRef> localisedMatches = timberSystem.GetLocalisedMatches(locationRef);
            foreach (CBDatabaseRef profileRef in localisedMatches)
            {
                matchLocationButtonDict[profileRef.KeyId] = locationRef.KeyId;
            }

            UnterLocationButton locationButton;
            if(locationButtonDict.TryGetValue(locationRef.KeyId, out locationButton))
            {
                locationButton.gameObject.SetActive(unterSystem.IsLocationUnlocked(locationRef));
                // Each match reference is turned into profile data so the button can fill its
                // markers.
                locationButton.UpdateMatchLocator(localisedMatches.ConvertAll( (profileRef) => timberSystem.GetProfileData(profileRef) ));
            }
        }

        /// <summary>
        /// Clears only the unlock notifications whose location id equals the clicked one, then asks
        /// the system to change location.
        /// </summary>
        private void onUnterLocationButtonSubmitted(CBDatabaseRef locationRef)
        {
            /* Clear unlock notifications */
            List<UnterLocationUnlockedNotificationData> locationNotifications =
                notificationSystem.GetNotifications<UnterLocationUnlockedNotificationData>(
                    (data) => data.Location.KeyId == locationRef.KeyId);
            foreach (UnterLocationUnlockedNotificationData notification in locationNotifications)
            {
                notificationSystem.ClearNotification(notification);
            }

            /* Change location */
            unterSystem.ChangeLocation(locationRef);
        }

        private void onUnterLocationUnlockedEvent(CBDatabaseRef locationRef)
        {
            updateLocationView(locationRef);
        }

        /// <summary>
        /// Refreshes the profile's previously recorded location first, so its marker leaves the old
        /// button, then the new one. With no recorded location only the new one updates.
        /// </summary>
        private void onTimberMatchChangedLocationEvemt(CBDatabaseRef profileRef, CBDatabaseRef locationRef)
        {
            string oldLocationKeyId;
            if(matchLocationButtonDict.TryGetValue(profileRef.KeyId, out oldLocationKeyId))
            {
                updateLocationView(new CBDatabaseRef(oldLocationKeyId));
            }

            updateLocationView(locationRef);
        }

        /// <summary>
        /// Same two-step refresh as a location change, but the new location is read from the
        /// profile's own data.
        /// </summary>
        private void onTimberProfileMatchedEvent(CBDatabaseRef profileRef)
        {
            string oldLocationKeyId;
            if (matchLocationButtonDict.TryGetValue(profileRef.KeyId, out oldLocationKeyId))
            {
                updateLocationView(new CBDatabaseRef(oldLocationKeyId));
            }

            TimberProfileData profileData = timberSystem.GetProfileData(profileRef);
            updateLocationView(profileData.locationRef);
        }

        /// <summary>
        /// Only location-unlocked notifications from Unter whose location has a button turn the
        /// badge on; other Unter notifications are ignored.
        /// </summary>
        private void onNotificationPushEvent(BaseNotificationData notificationData)
        {
            if(notificationData.SenderApp == NotificationsAppEnum.Unter)
            {
                UnterLocationUnlockedNotificationData locationNotification = notificationData as UnterLocationUnlockedNotificationData;
                UnterLocationButton locationButton;
                if( locationNotification != null
                    && locationButtonDict.TryGetValue(locationNotification.Location.KeyId, out locationButton))
                {
                    locationButton.SetNotificationState(true);
                }
            }
        }

        /// <summary>
        /// Mirror of the push handler: turns the badge off for the matching location.
        /// </summary>
        private void onNotificationClearEvent(BaseNotificationData notificationData)
        {
            if (notificationData.SenderApp == NotificationsAppEnum.Unter)
            {
                UnterLocationUnlockedNotificationData locationNotification = notificationData as UnterLocationUnlockedNotificationData;
                UnterLocationButton locationButton;
                if (locationNotification != null
                    && locationButtonDict.TryGetValue(locationNotification.Location.KeyId, out locationButton))
                {
                    locationButton.SetNotificationState(false);
                }
            }
        }

        /// <summary>
        /// Switching between pointer and controller re-evaluates interactivity and selection at
        /// once.
        /// </summary>
        private void onInputDeviceChangedEvent(InputDevice inputDevice)
        {
            updateInteractableState();
            updateSelectedGameObject();
        }

#endregion --------------------------------------------------------------------
    }
}
