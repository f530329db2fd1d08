/*
 * Quest log app view that lists one button per quest giver, with a scroll rect that pages between
 * the givers list and a quests page. Awake resolves the four shared static systems, and Start
 * builds the giver buttons and snaps the view to its hidden pose. OnEnable subscribes to quest,
 * notification and input events and to the back button, and OnDisable and OnDestroy undo those
 * subscriptions. SetVisibilityState returns show or hide tweens for the caller to run, and the
 * view's interactability follows pointer use, input focus and the disabled flag.
 */
using System.Collections;
using ZalveTec.Databases;
using ZalveTec.QuestManagement;
using ZalveTec.Systems;
using ZalveTec.Utils;
using InControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
	public class QuestlogView : AInterfaceView, 
	CBComponent<PiPhoneSystem>, CBComponent<QuestSystem>, CBComponent<NotificationsSystem>, CBComponent<InputSystem>
	{
		[Header("References")]
		[SerializeField]
		private RectTransform appTransform;
		[SerializeField]
		private CanvasGroup appGroup;
		[SerializeField]
		private CBScrollRect contentScrollRect;
		[SerializeField]
		private Button backButton;
		[SerializeField]
		private QuestlogQuestGiverButton questgiverButtonTemplate;
		[SerializeField]
		private RectTransform questgiverContentTransform;

		[Header("Config")]
		[SerializeField]
		private RectTransform standbyPosition;
		[SerializeField]
		private RectTransform activePosition;

		[Space]
		[SerializeField]
		private float activateDuration;
		[SerializeField]
		private float deactivateDuration;

		[SerializeField]
		[CBDatabaseRefType(typeof(UnterLocationsDatabase))]
		private CBDatabaseRef selectedLocationRef;

		/// <summary>
		/// Static, so all QuestlogView instances share these; Awake fetches only those still null,
		/// and RegisterSystem overwrites them for every instance.
		/// </summary>
		private static PiPhoneSystem piPhoneSystem;
		private static QuestSystem questSystem;
		private static NotificationsSystem notificationSystem;
		private static InputSystem inputSystem;

		public void RegisterSystem(PiPhoneSystem System)
		{
			QuestlogView.piPhoneSystem = System;
		}

		public void RegisterSystem(QuestSystem System)
		{
			QuestlogView.questSystem = System;
		}

		public void RegisterSystem(NotificationsSystem System)
		{
			QuestlogView.notificationSystem = System;
		}

		public void RegisterSystem(InputSystem System)
		{
			QuestlogView.inputSystem = System;
		}

		/// <summary>
		/// The systems must be resolved here, in Awake, because OnEnable runs before Start and
		/// already subscribes to their events.
		/// </summary>
		private void Awake()
		{
			if (piPhoneSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiPhoneSystem>());
			}

			if (questSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<QuestSystem>());
			}

			if (notificationSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<NotificationsSystem>());
			}

			if (inputSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<InputSystem>());
			}
		}

		private void Start()
		{
			SetInputFocus(false);

			// One button per quest giver, which pages to the quests of that giver.
			foreach (QuestGiverData questgiver in questSystem.GetQuestGivers())
			{
				// Copied into a local before the lambda is built, so each button passes the
				// reference of its own giver.
				CBDatabaseRef questgiverReference = questgiver.giverReference;
				// Instantiate clones the template as a child of questgiverContentTransform, one
				// child per giver, in the order GetQuestGivers returns them.
				QuestlogQuestGiverButton questgiverButton = Instantiate(questgiverButtonTemplate, questgiverContentTransform);
				questgiverButton.SetImage(questgiver.giverSprite);
				questgiverButton.Button.onClick.AddListener(() => onQuestGiverButtonSubmitted(questgiverReference));
			}

			contentScrollRect.Set(
				(int)QuestlogViewScreenEnum.QuestlogQuestGiversScreen, 
				true);

			// Draining the enumerator in a loop runs the zero-duration hide tween to its end right
			// away, instead of as a coroutine, so the view starts at the hide tween's end values.
			var operation = hideInterface(0f);
			while (operation.MoveNext()) {}
		}

		private void OnEnable()
		{
			questSystem.QuestUnlockedEvent += 
				onQuestUnlockedEvent;
			questSystem.QuestFinishedEvent += 
				onQuestFinishedEvent;
			questSystem.QuestEntryUnlockedEvent += 
				onQuestlogEntryUnlockedEvent;

			notificationSystem.NotificationPushEvent +=
				onNotificationPushEvent;
			notificationSystem.NotificationClearEvent +=
				onNotificationClearEvent;

			inputSystem.InputDeviceChangedEvent +=
				onInputDeviceChangedEvent;
            
			backButton.onClick
				.AddListener(onBackButtonSubmitted);
		}

		private void OnDisable()
		{
			questSystem.QuestUnlockedEvent -= 
				onQuestUnlockedEvent;
			questSystem.QuestFinishedEvent -= 
				onQuestFinishedEvent;
			questSystem.QuestEntryUnlockedEvent -= 
				onQuestlogEntryUnlockedEvent;

			notificationSystem.NotificationPushEvent -=
				onNotificationPushEvent;
			notificationSystem.NotificationClearEvent -=
				onNotificationClearEvent;

			inputSystem.InputDeviceChangedEvent -=
				onInputDeviceChangedEvent;
            
			backButton.onClick
				.RemoveListener(onBackButtonSubmitted);
		}

		private void OnDestroy()
		{
			questSystem.QuestUnlockedEvent -= 
				onQuestUnlockedEvent;
			questSystem.QuestFinishedEvent -= 
				onQuestFinishedEvent;
			questSystem.QuestEntryUnlockedEvent -= 
				onQuestlogEntryUnlockedEvent;

			notificationSystem.NotificationPushEvent -=
				onNotificationPushEvent;
			notificationSystem.NotificationClearEvent -=
				onNotificationClearEvent;

			inputSystem.InputDeviceChangedEvent -=
				onInputDeviceChangedEvent;
            
			backButton.onClick
				.RemoveListener(onBackButtonSubmitted);
		}

		protected override void updateInteractableState ()
		{
			// Example: with a pointer active, the group is interactable even without focus; with a
			// gamepad, it needs inputFocus; with inputDisabled true, it is not interactable either
			// way.
			appGroup.interactable = (InputSystem.IsPointerActive || inputFocus) && !inputDisabled;
		}

		protected override void updateSelectedGameObject ()
		{
			if (!InputSystem.IsPointerActive && inputFocus)
			{
				// no ui element active for button
			}
		}

		/// <summary>
		/// Returns an unstarted enumerator that the caller must run; any state other than Show or
		/// Hide returns null.
		/// </summary>
		public override IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState)
		{
			switch (visibilityState)
			{
			case VisibilityStateEnum.Show:
				// Show always resets to the givers page first, so reopening the app never starts
				// on a quests page left open earlier.
				contentScrollRect.Set(
					(int)QuestlogViewScreenEnum.QuestlogQuestGiversScreen, 
					true);
				return showInterface(activateDuration);
			case VisibilityStateEnum.Hide:
				return hideInterface(deactivateDuration);
			default:
				return null;
			}
		}

		private IEnumerator showInterface(float duration)
		{
			// Slides appTransform from the standby position to the active one with EaseOutQuart
			// while fading the canvas group from 0 to 1, with both tweens running in parallel over
			// the same duration.
			return TweenOperations.runParallelOperations(
				TweenOperations.translateAnchoredPosition(appTransform, 
					standbyPosition.anchoredPosition, activePosition.anchoredPosition, 
					duration, Easing.Type.EaseOutQuart),
				TweenOperations.fadeCanvasGroup(appGroup, 0f, 1f, duration)
			);
		}

		private IEnumerator hideInterface(float duration)
		{
			// Mirror of showInterface: it moves from the active position to standby and fades
			// alpha from 1 to 0.
			return TweenOperations.runParallelOperations(
				TweenOperations.translateAnchoredPosition(appTransform, 
					activePosition.anchoredPosition, standbyPosition.anchoredPosition, 
					duration, Easing.Type.EaseOutQuart),
				TweenOperations.fadeCanvasGroup(appGroup, 1f, 0f, duration)
			);
		}

		private void onQuestGiverButtonSubmitted(CBDatabaseRef questgiverReference)
		{
			// Every giver button opens the same quests page; the back button returns to the givers
			// page.
			contentScrollRect.Set((int)QuestlogViewScreenEnum.QuestlogQuestsScreen, false);
		}

		private void onBackButtonSubmitted()
		{
			contentScrollRect.Set((int)QuestlogViewScreenEnum.QuestlogQuestGiversScreen, false);
		}

		private void onQuestUnlockedEvent(CBDatabaseRef storyReference)
		{

		}

		private void onQuestFinishedEvent(CBDatabaseRef storyReference)
		{

		}

		private void onQuestlogEntryUnlockedEvent(CBDatabaseRef questReference)
		{

		}

		private void onNotificationPushEvent(BaseNotificationData notificationData)
		{

		}

		private void onNotificationClearEvent(BaseNotificationData notificationData)
		{

		}

		private void onInputDeviceChangedEvent(InputDevice inputDevice)
		{
			// Interactability and selection both depend on InputSystem.IsPointerActive, so both
			// are re-evaluated whenever the input device changes.
			updateInteractableState();
			updateSelectedGameObject();
		}
	}
}
