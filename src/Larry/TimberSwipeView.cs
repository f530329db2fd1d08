/*
 * Runs the swipe screen, where one card shows the current profile. A like or dislike comes from
 * the buttons, move events, axis swipes, submit or cancel. It flies the card to a target, swaps in
 * the next profile and scales the card back in. A like also raises OnProfileSelectedEvent with the
 * shown profile before the animation starts; a dislike raises nothing. Both buttons are
 * non-interactable during a transition, and the handlers check this, so further input is ignored
 * until the new card has scaled in. When no profile is available, the card stays hidden until
 * TimberProfileUnlockedEvent supplies one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using ZalveTec.InputModule;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	public class TimberSwipeView : MonoBehaviour, CBComponent<TimberSystem>, ICBAxisInputHandler, IMoveHandler, ISubmitHandler, ICancelHandler
	{
		public delegate void ProfileDelegate(CBDatabaseRef profile);
		public event ProfileDelegate OnProfileSelectedEvent;

		[Header("References")]
		[SerializeField]
		private Transform profileParent = null;
		[SerializeField]
		private Selectable swipeSectionSelectable = null;
        [Space]
        [SerializeField]
		private Button likeButton = null;
		[SerializeField]
		private Button dislikeButton = null;
        [Space]
        [SerializeField]
        private Transform likeTargetTransform = null;
        [SerializeField]
        private Transform dislikeTargetTransform = null;

        [Header("Prefabs")]
        [SerializeField]
		private TimberSwipeProfileView profilePrefab = null;

		[Header("Config")]
		[SerializeField]
		private float fadeOutDuration;
		[SerializeField]
		private Easing.Type fadeOutEasingType;
		[SerializeField]
		private float fadeInDuration;
		[SerializeField]
		private Easing.Type fadeInEasingType;

		[Header("RunTime Data")]
		[SerializeField, ReadOnly]
		private TimberSwipeProfileView profileView = null;
		[SerializeField, ReadOnly]
		private Transform profileViewTransform = null;
		/// <summary>
		/// The card's rest pose, captured in Start and restored after every swipe before the next
		/// profile scales in.
		/// </summary>
		[SerializeField, ReadOnly]
		private Vector3 profileViewPosition = Vector3.zero;
		[SerializeField, ReadOnly]
		private Quaternion profileViewRotation;

		/// <summary>
		/// The profile on the card, or null when none is shown. Newly unlocked profiles fill the
		/// card only while this is null.
		/// </summary>
		private CBDatabaseRef profile = null;

		/// <summary>
		/// One shared 0.1 second pause, reused by every swipe transition of every instance.
		/// </summary>
		private static YieldInstruction waitOperation = new WaitForSeconds(0.1f);
		private static TimberSystem timberSystem = null;

		public void RegisterSystem(TimberSystem System)
		{
			TimberSwipeView.timberSystem = System;
		}

		void Awake()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}

			// The card is created once and reused for every profile.
			profileView = Instantiate(profilePrefab, profileParent);
			profileViewTransform = profileView.gameObject.GetComponent<Transform>();
		}

		void Start()
		{
			// Read in Start, after Awake has created the card, so the stored pose is the card's
			// starting layout.
			profileViewPosition = profileViewTransform.localPosition;
			profileViewRotation = profileViewTransform.localRotation;

			CBDatabaseRef profile = timberSystem.GetSwipeProfile();
			// Goes through the unlock handler, so a null swipe profile leaves the card unset.
			onTimberProfileUnlockedEvent(profile);
		}

		void OnEnable()
		{
			timberSystem.TimberProfileUnlockedEvent += onTimberProfileUnlockedEvent;
            likeButton.onClick.AddListener(onLikeButtonSubmitted);
            dislikeButton.onClick.AddListener(onDislikeButtonSubmitted);
        }

		void OnDisable()
		{
			timberSystem.TimberProfileUnlockedEvent -= onTimberProfileUnlockedEvent;
			likeButton.onClick.RemoveListener(onLikeButtonSubmitted);
			dislikeButton.onClick.RemoveListener(onDislikeButtonSubmitted);
		}

		void OnDestroy()
		{
			timberSystem.TimberProfileUnlockedEvent -= onTimberProfileUnlockedEvent;
			likeButton.onClick.RemoveListener(onLikeButtonSubmitted);
			dislikeButton.onClick.RemoveListener(onDislikeButtonSubmitted);
		}

		private void setProfile(CBDatabaseRef profile)
		{
			this.profile = profile;
			profileView.SetProfile(timberSystem.GetProfileData(profile));
			profileView.gameObject.SetActive(true);
		}

		private void clearProfile()
		{
			profile = null;
			profileView.gameObject.SetActive(false);
		}

		private void onTimberProfileUnlockedEvent(CBDatabaseRef profile)
		{
			// Unlocks are ignored while a profile is shown, so an unlock never replaces the
			// current card.
			if (this.profile == null && profile != null)
			{
				setProfile(profile);
			}
		}

		private void onLikeButtonSubmitted()
		{
			// IsInteractable is false while a transition runs, so repeated likes during the
			// animation do nothing.
			if (likeButton.IsInteractable())
			{
				// Creating these iterators runs none of their code. Each reads its starting
				// transform only when the transition yields it, so the fade-in starts from the
				// zero scale set after the fly-out.
				IEnumerator fadeInOperation = fadeInAnimation(profileViewTransform, Vector3.one, fadeInDuration, fadeInEasingType);
				IEnumerator fadeOutOperation = fadeOutAnimation(profileViewTransform, likeTargetTransform, fadeOutDuration, fadeOutEasingType);
				// Raised before the transition, while the field still holds the liked profile;
				// clearProfile later sets it to null.
				throwProfileSelectedEvent();
				StartCoroutine(swipeTransition(fadeInOperation, fadeOutOperation));
			}
		}

		private void onDislikeButtonSubmitted()
		{
			if (dislikeButton.IsInteractable())
			{
				IEnumerator fadeInOperation = fadeInAnimation(profileViewTransform, Vector3.one, fadeInDuration, fadeInEasingType);
				IEnumerator fadeOutOperation = fadeOutAnimation(profileViewTransform, dislikeTargetTransform, fadeOutDuration, fadeOutEasingType);
				StartCoroutine(swipeTransition(fadeInOperation, fadeOutOperation));
			}
		}

		public void OnMove(AxisEventData eventData)
		{
			// Only Right and Left act; any other direction is ignored.
			switch (eventData.moveDir)	
			{
			case MoveDirection.Right:
				onLikeButtonSubmitted();
				break;
			case MoveDirection.Left:
				onDislikeButtonSubmitted();
				break;
			}
		}

		public void OnAxisInput(AxisInputEventData eventData)
		{
			switch (eventData.horizontalDirection)
			{
			case HorizontalSwipeDirection.Right:
				onLikeButtonSubmitted();
				break;
			case HorizontalSwipeDirection.Left:
				onDislikeButtonSubmitted();
				break;
			}
		}

		public void OnSubmit(BaseEventData eventData)
		{
			// Submit counts as a like, and cancel counts as a dislike.
			onLikeButtonSubmitted();
		}

		public void OnCancel(BaseEventData eventData)
		{
			onDislikeButtonSubmitted();
		}

		private void throwProfileSelectedEvent()
		{
			if (OnProfileSelectedEvent != null)
			{
				OnProfileSelectedEvent(profile);
			}
		}

        private IEnumerator swipeTransition(IEnumerator fadeInOperation, IEnumerator fadeOutOperation)
        {
            // Both buttons stay locked for the whole sequence and are re-enabled only after the
            // fade-in ends.
            likeButton.interactable = dislikeButton.interactable = false;

            // Unity runs a yielded IEnumerator as a nested coroutine, so this waits until the card
            // reaches the target.
            yield return fadeOutOperation;
            yield return waitOperation;

			// Resets the card to its rest pose with zero scale, so the next card grows from
			// nothing in place.
			profileViewTransform.localScale = Vector3.zero;
			profileViewTransform.localPosition = profileViewPosition;
			profileViewTransform.localRotation = profileViewRotation;
			clearProfile();

            // With no next profile the card stays hidden. The fade-in still runs on the inactive
            // object, and the buttons are unlocked afterwards.
            CBDatabaseRef profile = timberSystem.GetNextSwipeProfile();
            if (profile != null)
            {
                setProfile(profile);
            }

			yield return fadeInOperation;

			likeButton.interactable = dislikeButton.interactable = true;
		}

		private static IEnumerator fadeInAnimation(Transform profileTransform, Vector3 targetScale, float duration, Easing.Type easingType)
		{
			Easing.Function easingFunc = Easing.GetFunction(easingType);

			Vector3 initialScale = profileTransform.localScale;
			if (duration > 0)
			{
				float time = 0f;
				while (time < duration)
				{
					time += Time.deltaTime;
					// The ratio can pass 1 on the last frame. With duration 0.5 and 0.2 seconds
					// per frame, time goes 0.2, 0.4, 0.6, giving 1.2; the assignment after the
					// loop then sets the exact target scale.
					float timer = easingFunc(0f, 1f, time / duration);
					profileTransform.localScale = Vector3.Lerp(initialScale, targetScale, timer);
					yield return null;
				}
			}
			profileTransform.localScale = targetScale;
		}

        private static IEnumerator fadeOutAnimation(Transform profileTransform, Transform targetTransform, float duration, Easing.Type easingType)
        {
            Easing.Function easingFunc = Easing.GetFunction(easingType);

            Vector3 initialPosition = profileTransform.localPosition;
			Vector3 initalScale = profileTransform.localScale;
			Quaternion initialRotation = profileTransform.localRotation;

			if (duration > 0)
            {
                float time = 0f;
                while (time < duration)
                {
                    time += Time.deltaTime;
                    float timer = easingFunc(0f, 1f, time / duration);
                    // Target values are reread every frame and copied as local values, so the card
                    // matches the target's pose only when both share a parent.
                    profileTransform.localPosition = Vector3.Lerp(initialPosition, targetTransform.localPosition, timer);
					profileTransform.localScale = Vector3.Lerp(initalScale, targetTransform.localScale, timer);
					profileTransform.localRotation = Quaternion.Lerp(initialRotation, targetTransform.localRotation, timer);
                    yield return null;
                }
            }
            profileTransform.localPosition = targetTransform.localPosition;
			profileTransform.localScale = targetTransform.localScale;
			profileTransform.localRotation = targetTransform.localRotation;
		}
	}
}
