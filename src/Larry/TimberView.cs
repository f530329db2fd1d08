/*
 * Drives the Timber phone app screen: it slides and fades the app in and out, switches between its
 * profile, swipe and match tabs, and opens a chosen match's profile on a second page of the
 * content scroller. Awake resolves the shared static systems and picture database and instantiates
 * two profile views, one for the player and one reused for whichever match is opened. Profile data
 * flows from TimberSystem through updateProfileView, which resolves pictures and localised texts,
 * and change events refresh only the view that shows the changed profile. Selection and
 * interactability follow the input mode, so controller navigation gets a selected object while
 * pointer input needs none.
 */
using System.Collections;
using System.Collections.Generic;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using ZalveTec.Utils;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveTec.Larry {
	public class TimberView : AInterfaceView, CBComponent<PiPhoneSystem>, CBComponent<TimberSystem>, CBComponent<LocalisationSystem>, CBComponent<InputSystem>, ICancelHandler {
		/// <summary>
		/// Undefined is the default value, so currentTimberSection starts there and the first
		/// updateSection call to a real section is applied; updateSection has no case for
		/// Undefined.
		/// </summary>
		public enum TimberSectionEnum {
			Undefined,
			Swipe,
			Match,
			Profile
		}
		#region Serialized Inspector Variables
		[Header("References")]
		[SerializeField] private RectTransform appTransform;
		[SerializeField] private CanvasGroup appGroup;
		[Space]
		[SerializeField] private CBScrollRect contentScrollRect;
		[SerializeField] private CBScrollRect tabScrollRect;
		[Space]
		[SerializeField] private Transform userProfileParent;
		[SerializeField] private Transform profileParent;
		[Space]
		[SerializeField] private TimberMatchesView matchView;
		[Header("Button References")]
		[SerializeField] private Button profileBackButton;
		[Space]
		[SerializeField] private Button profileTabButton;
		[SerializeField] private Button swipeTabButton;
		[SerializeField] private Button matchesTabButton;
		[Space]
		[SerializeField] private CanvasGroup matchSectionGroup;
		[SerializeField] private CanvasGroup swipeSectionGroup;
		[Space]
		[SerializeField] private CanvasGroup mainSectionGroup;
		[SerializeField] private CanvasGroup profileSectionGroup;
		[Space]
		[SerializeField] private Selectable swipeSectionSelectable;
		[SerializeField] private CanvasGroup swipeSectionButtonsGroup;
		[SerializeField] private RectTransform swipeSectionButtonsTransform;
		[Header("View Config")]
		[SerializeField] private TimberSectionEnum defaultTimberSection;
		[Space]
		[SerializeField] private RectTransform standbyPosition;
		[SerializeField] private RectTransform activePosition;
		[Space]
		[SerializeField] private float activateDuration;
		[SerializeField] private float deactivateDuration;
		[Header("Swipe Buttons Config")]
		[SerializeField] private float showSwipeButtonsDuration;
		[SerializeField] private float hideSwipeButtonsDuration;
		[Header("Prefabs")]
		[SerializeField] private TimberProfile profileViewPrefab;
		[Header("RunTime Data")]
		[SerializeField][ReadOnly] private TimberProfile userProfile;
		[SerializeField][ReadOnly] private TimberProfile currentProfile;
		/// <summary>
		/// An empty KeyId means no match profile page is open; onProfileSelectedEvent sets it and
		/// onProfileBackButtonSubmitted clears it.
		/// </summary>
		[SerializeField][ReadOnly] private CBDatabaseRef currentProfileRef;
		[SerializeField][ReadOnly] private TimberSectionEnum currentTimberSection;
		#endregion
		#region Private Class Variables
		/// <summary>
		/// Static, so the first instance to resolve these serves every TimberView.
		/// </summary>
		private static PiPhoneSystem piPhoneSystem;
		private static TimberSystem timberSystem;
		private static LocalisationSystem localisationSystem;
		private static InputSystem inputSystem;
		private static TimberProfilePicsDatabase timberProfilePicsDB;
		/// <summary>
		/// The running swipe-button fade, kept so a new fade can stop it first.
		/// </summary>
		private Coroutine activeSwipeButtonsVisibilityCoroutine;
		/// <summary>
		/// Selection saved when a match profile opens and restored by the back button for
		/// controller users.
		/// </summary>
		private GameObject tSelectedGameObject;
		#endregion
		#region System Registration
		public void RegisterSystem(PiPhoneSystem System) {
			piPhoneSystem = System;
		}

		public void RegisterSystem(TimberSystem System) {
			timberSystem = System;
		}

		public void RegisterSystem(LocalisationSystem System) {
			localisationSystem = System;
		}

		public void RegisterSystem(InputSystem System) {
			inputSystem = System;
		}
		#endregion
		#region Private Utility Functions
		/// <summary>
		/// Resolves each picture ref through the pictures database in list order, with the list
		/// sized to the ref count up front; it needs timberProfilePicsDB from Awake and a non-null
		/// pictureRefs list.
		/// </summary>
		static List<Sprite> getProfilePictures(TimberProfileData profileData) {
			var result = new List<Sprite>(profileData.pictureRefs.Count);
			foreach(var pictureRef in profileData.pictureRefs) {
				var entry = timberProfilePicsDB.GetEntry(pictureRef);
				result.Add(entry.GetPicture());
			}
			return result;
		}
		#endregion
		#region Class Implementation
		/// <summary>
		/// Each system is fetched only while still null, so later instances reuse the statics; both
		/// profile views are built here, before OnEnable and Start make use of them.
		/// </summary>
		void Awake() {
			if (piPhoneSystem == null) RegisterSystem(SystemManager.GetSystem<PiPhoneSystem>());
			if (timberSystem == null) RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			if (localisationSystem == null) RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
			if (inputSystem == null) RegisterSystem(SystemManager.GetSystem<InputSystem>());
			if (timberProfilePicsDB == null) timberProfilePicsDB = CBDatabaseManager.GetDatabase<TimberProfilePicsDatabase>();
			userProfile = Instantiate(profileViewPrefab, userProfileParent);
			currentProfile = Instantiate(profileViewPrefab, profileParent);
		}

		void Start() {
			// Passing the user's own ref makes the handler take its user branch and fill
			// userProfile.
			onTimberProfileChangedEvent(timberSystem.GetUserProfile());
			SetInputFocus(false);
			// The hide tween is stepped to its end within this frame instead of being run as a
			// coroutine, so the app starts in the standby pose without an animation.
			var hideOperation = hideInterface(0);
			while(hideOperation.MoveNext()) {
			}
		}

		/// <summary>
		/// Each subscription here is removed in OnDisable, and OnDestroy repeats the same removals.
		/// </summary>
		void OnEnable() {
			timberSystem.TimberProfileChangedEvent += onTimberProfileChangedEvent;
			inputSystem.InputDeviceChangedEvent += onInputDeviceChangedEvent;
			profileTabButton.onClick.AddListener(onProfileSectionButtonSubmitted);
			swipeTabButton.onClick.AddListener(onSwipeSectionButtonSubmitted);
			matchesTabButton.onClick.AddListener(onMatchSectionButtonSubmitted);
			profileBackButton.onClick.AddListener(onProfileBackButtonSubmitted);
			matchView.OnProfileSelectedEvent += onProfileSelectedEvent;
		}

		void OnDisable() {
			timberSystem.TimberProfileChangedEvent -= onTimberProfileChangedEvent;
			inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;
			profileTabButton.onClick.RemoveListener(onProfileSectionButtonSubmitted);
			swipeTabButton.onClick.RemoveListener(onSwipeSectionButtonSubmitted);
			matchesTabButton.onClick.RemoveListener(onMatchSectionButtonSubmitted);
			profileBackButton.onClick.RemoveListener(onProfileBackButtonSubmitted);
			matchView.OnProfileSelectedEvent -= onProfileSelectedEvent;
		}

		void OnDestroy() {
			timberSystem.TimberProfileChangedEvent -= onTimberProfileChangedEvent;
			inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;
			profileTabButton.onClick.RemoveListener(onProfileSectionButtonSubmitted);
			swipeTabButton.onClick.RemoveListener(onSwipeSectionButtonSubmitted);
			matchesTabButton.onClick.RemoveListener(onMatchSectionButtonSubmitted);
			profileBackButton.onClick.RemoveListener(onProfileBackButtonSubmitted);
			matchView.OnProfileSelectedEvent -= onProfileSelectedEvent;
		}

		/// <summary>
		/// Cancel only acts while the back button is selected, taking the same path as clicking it.
		/// </summary>
		public void OnCancel(BaseEventData eventData) {
			if(eventData.selectedObject == profileBackButton.gameObject) {
				onProfileBackButtonSubmitted();
			}
		}

		protected override void updateInteractableState() {
			// Example: with a controller in use and no input focus the group is not interactable;
			// with a pointer active it is, unless input is disabled.
			appGroup.interactable = (InputSystem.IsPointerActive || inputFocus) && !inputDisabled;
		}

		/// <summary>
		/// Only non-pointer navigation needs a selected object. The back button is its entry point
		/// on the match profile page, otherwise the swipe section or the shown tab's button.
		/// </summary>
		protected override void updateSelectedGameObject() {
			if(!InputSystem.IsPointerActive && inputFocus) {
				// A non-empty key is how this view knows a match profile page is open.
				if(!string.IsNullOrEmpty(currentProfileRef.KeyId)) {
					EventSystem.current.SetSelectedGameObject(profileBackButton.gameObject);
				} else if(currentTimberSection == TimberSectionEnum.Profile) {
					EventSystem.current.SetSelectedGameObject(profileTabButton.gameObject);
				} else if(currentTimberSection == TimberSectionEnum.Match) {
					EventSystem.current.SetSelectedGameObject(matchesTabButton.gameObject);
				} else {
					EventSystem.current.SetSelectedGameObject(swipeSectionSelectable.gameObject);
				}
			}
		}

		/// <summary>
		/// Show first resets to the default section instantly, then returns the slide-in tween for
		/// the caller to run; Hide only returns the slide-out, and any other state returns null.
		/// </summary>
		public override IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState) {
			switch(visibilityState) {
				case VisibilityStateEnum.Show: {
					updateSection(defaultTimberSection, true);
					return showInterface(activateDuration);
				}
				case VisibilityStateEnum.Hide: {
					return hideInterface(deactivateDuration);
				}
				default: {
					return null;
				}
			}
		}

		/// <summary>
		/// Move, scale and fade run together, each starting from the fixed standby values rather
		/// than from the app's current pose.
		/// </summary>
		IEnumerator showInterface(float duration) {
			return TweenOperations.runParallelOperations(
				TweenOperations.translateAnchoredPosition(appTransform, standbyPosition.anchoredPosition, activePosition.anchoredPosition, duration, Easing.Type.EaseOutQuart), 
				TweenOperations.scale(appTransform, standbyPosition.localScale, activePosition.localScale, duration, Easing.Type.EaseOutQuart), 
				TweenOperations.fadeCanvasGroup(appGroup, 0, 1, duration)
			);
		}

		IEnumerator hideInterface(float duration) {
			return TweenOperations.runParallelOperations(
				TweenOperations.translateAnchoredPosition(appTransform, activePosition.anchoredPosition, standbyPosition.anchoredPosition, duration, Easing.Type.EaseOutQuart),
				TweenOperations.scale(appTransform, activePosition.localScale, standbyPosition.localScale, duration, Easing.Type.EaseOutQuart),
				TweenOperations.fadeCanvasGroup(appGroup, 1, 0, duration)
			);
		}

		/// <summary>
		/// Every text ref goes through the localisation system and the pictures through
		/// getProfilePictures before a single SetProfile call; the score is passed as a plain
		/// number.
		/// </summary>
		void updateProfileView(TimberProfile profile, TimberProfileData profileData) {
			profile.SetProfile(
				getProfilePictures(profileData),
				localisationSystem.GetText(profileData.realNameRef),
				localisationSystem.GetText(profileData.userNameRef),
				localisationSystem.GetText(profileData.jobRef),
				localisationSystem.GetText(profileData.ageRef),
				localisationSystem.GetText(profileData.sexualOrientationRef),
				localisationSystem.GetText(profileData.favouritePositionRef),
				localisationSystem.GetText(profileData.genderRef),
				localisationSystem.GetText(profileData.taglineRef),
				profileData.score
			);
		}

		
		/// <summary>
		/// The user profile is checked first, so a ref matching both views updates only
		/// userProfile; a ref shown in neither view is ignored.
		/// </summary>
		void onTimberProfileChangedEvent(CBDatabaseRef profileRef) {
			var userProfileRef = timberSystem.GetUserProfile();
			if(userProfileRef.KeyId == profileRef.KeyId) {
				var _userProfileData = timberSystem.GetProfileData(profileRef);
				updateProfileView(userProfile, _userProfileData);
			} else if(currentProfileRef.KeyId == profileRef.KeyId) {
				var _profileData = timberSystem.GetProfileData(profileRef);
				updateProfileView(currentProfile, _profileData);
			}
		}

		/// <summary>
		/// A switch between pointer and controller can change both the interactable rule and
		/// whether a selected object is needed.
		/// </summary>
		void onInputDeviceChangedEvent(InputDevice inputDevice) {
			updateInteractableState();
			updateSelectedGameObject();
		}

		/// <summary>
		/// Does nothing when the target is already current, so repeated tab presses start no
		/// tweens. Tab scroll index 0 is profile, 1 swipe and 2 match; only Swipe makes the swipe
		/// section and its buttons interactable and visible.
		/// </summary>
		void updateSection(TimberSectionEnum targetSection, bool instantTransition) {
			if(currentTimberSection != targetSection) {
				currentTimberSection = targetSection;
				switch(currentTimberSection) {
					case TimberSectionEnum.Profile: {
						tabScrollRect.Set(0, instantTransition);
						swipeSectionButtonsGroup.interactable = false;
						setSwipeButtonsVisibility(VisibilityStateEnum.Hide, instantTransition);
						matchSectionGroup.interactable = false;
						swipeSectionGroup.interactable = false;
						break;
					} 
					case TimberSectionEnum.Swipe: {
						tabScrollRect.Set(1, instantTransition);
						swipeSectionButtonsGroup.interactable = true;
						setSwipeButtonsVisibility(VisibilityStateEnum.Show, instantTransition);
						matchSectionGroup.interactable = false;
						swipeSectionGroup.interactable = true;
						break;
					}
					case TimberSectionEnum.Match: {
						tabScrollRect.Set(2, instantTransition);
						swipeSectionButtonsGroup.interactable = false;
						setSwipeButtonsVisibility(VisibilityStateEnum.Hide, instantTransition);
						matchSectionGroup.interactable = true;
						swipeSectionGroup.interactable = false;
						break;
					}
				}
			}
		}

		void onProfileSectionButtonSubmitted() {
			updateSection(TimberSectionEnum.Profile, false);
		}

		void onSwipeSectionButtonSubmitted() {
			updateSection(TimberSectionEnum.Swipe, false);
		}

		void onMatchSectionButtonSubmitted() {
			updateSection(TimberSectionEnum.Match, false);
		}

		void setSwipeButtonsVisibility(VisibilityStateEnum state, bool instantTransition) {
			// A running fade is stopped first so two fades never drive the same canvas group at
			// once.
			if(activeSwipeButtonsVisibilityCoroutine != null) {
				StopCoroutine(activeSwipeButtonsVisibilityCoroutine);
				activeSwipeButtonsVisibilityCoroutine = null;
			}
			IEnumerator switchSwipeButtonsVisibility = null;
			switch(state) {
				case VisibilityStateEnum.Show: {
					// Both fades start from a fixed fully shown or fully hidden alpha, and an
					// instant transition uses zero duration.
					switchSwipeButtonsVisibility = TweenOperations.runParallelOperations(
						TweenOperations.fadeCanvasGroup(swipeSectionButtonsGroup, 0, 1, instantTransition ? 0f : showSwipeButtonsDuration)
					);
					break;
				}
				case VisibilityStateEnum.Hide: {
					switchSwipeButtonsVisibility = TweenOperations.runParallelOperations(
						TweenOperations.fadeCanvasGroup(swipeSectionButtonsGroup, 1, 0, instantTransition ? 0f : hideSwipeButtonsDuration)
					);
					break;
				}
			}
			activeSwipeButtonsVisibilityCoroutine = StartCoroutine(switchSwipeButtonsVisibility);
		}

		/// <summary>
		/// Opening the profile that is already open is ignored. Otherwise the key is stored, the
		/// reused currentProfile view is filled, the content scroller moves to page 1, and
		/// interactability moves from the main page to the profile page.
		/// </summary>
		void onProfileSelectedEvent(CBDatabaseRef profile) {
			if(currentProfileRef.KeyId != profile.KeyId) {
				currentProfileRef.KeyId = profile.KeyId;
				var profileData = timberSystem.GetProfileData(profile);
				updateProfileView(currentProfile, profileData);
				contentScrollRect.Set(1);
				mainSectionGroup.interactable = false;
				profileSectionGroup.interactable = true;
				// The current selection is saved and cleared so focus does not stay on a control
				// of the now non-interactable main page; controller users are moved onto the back
				// button.
				tSelectedGameObject = EventSystem.current.currentSelectedGameObject;
				EventSystem.current.SetSelectedGameObject(null);
				if(!InputSystem.IsPointerActive && inputFocus) {
					EventSystem.current.SetSelectedGameObject(profileBackButton.gameObject);
				}
			}
		}

		/// <summary>
		/// Clearing the key lets the same profile be opened again and stops
		/// updateSelectedGameObject from choosing the back button.
		/// </summary>
		void onProfileBackButtonSubmitted() {
			currentProfileRef.KeyId = string.Empty; 
			contentScrollRect.Set(0);
			mainSectionGroup.interactable = true;
			profileSectionGroup.interactable = false;
			if(!InputSystem.IsPointerActive && inputFocus) {
				// Restores the selection saved on open; with pointer input nothing is reselected
				// and the saved object is simply dropped.
				EventSystem.current.SetSelectedGameObject(tSelectedGameObject);
			}
			tSelectedGameObject = null;
		}
		#endregion
	}
}
