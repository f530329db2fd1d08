/*
 * Shows a panel of key hints that slides and fades between a standby anchor and an active anchor.
 * While the panel is shown the game is in a tutorial state, and once it has hidden again the game
 * returns to an in-game state. The key icons follow the enabled state of three systems. When the
 * Pi system is disabled, its home and inventory keys are covered with scribble sprites. The Unter
 * and Timber keys appear or vanish, and while visible they join a list whose entries pulse in
 * scale every LateUpdate. Show and hide share one coroutine slot, so a new request stops whichever
 * animation is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using ZalveTec.Systems;
using ZalveTec.GlobalState;

using ZalveTec.Utils;
using ZalveTec.Databases;
using ZalveTec.References;

namespace ZalveTec.Larry
{
	public class HTPView : AInterfaceView, 
			CBComponent<GlobalStateSystem>,
			CBComponent<PiSystem>,
			CBComponent<PiPhoneSystem>,
			CBComponent<UnterSystem>,
			CBComponent<TimberSystem>,
			CBComponent<AudioSystem>
	{
		[Header("References")]
		[SerializeField] private RectTransform      contentTransform;
		[SerializeField] private CanvasGroup        contentGroup;
		[SerializeField] private GameObject			blockerObject;
		[SerializeField] private Button				closeButton;

		[Space]
		[SerializeField] private Image keyHomeApp;

		[Space]
		[SerializeField] private Image keyInventoryApp;
		[SerializeField] private Image mouseInventoryApp;

		[Space]
		[SerializeField] private CanvasGroup   keyUnterGroup;
		[SerializeField] private RectTransform keyUnterRectTransform;

		[SerializeField] private CanvasGroup   keyTimberGroup;
		[SerializeField] private RectTransform keyTimberRectTransform;

		[Header("Override Sprites")]
		[SerializeField] private Sprite scribbleHomeSprite;
		[SerializeField] private Sprite scribbleInventorySprite;

		[Header("Config")]
		[SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef tutorialStateReference;
		[SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef ingameStateReference;
		[Space]
		[SerializeField] private RectTransform standbyPosition;
		[SerializeField] private RectTransform activePosition;
		[Space]
		[SerializeField] private float			showDuration;
		[SerializeField] private float			hideDuration;
		[Space]
		[SerializeField] private AudioClip		showAudioClip;
		[SerializeField] private AudioClip		hideAudioClip;
		/// <summary>
		/// The pulse takes this many seconds to grow from min to max scale, and as long again to
		/// shrink back.
		/// </summary>
		[SerializeField] private float hightlightDuration;
		[SerializeField] private float highlightMinScale;
		[SerializeField] private float highlightMaxScale;

		[Header("RunTime Data")]
		[SerializeField] private List<RectTransform> highlightedObjects;
		/// <summary>
		/// Counts seconds of pulsing; it only advances while the list is non-empty and is never
		/// reset, so a pulse that restarts resumes mid-cycle.
		/// </summary>
		[SerializeField] private float highlightTimer;

		// Private
		private Coroutine activeVisibilityCoroutine;

		// ---------------------------- STATIC ----------------------------
		private static GlobalStateSystem globalStateSystem;

		/// <summary>
		/// All instances share these static fields, so the first Awake resolves each system and
		/// later instances skip the lookup.
		/// </summary>
		private static PiSystem piSystem;
		private static PiPhoneSystem piPhoneSystem;

		private static UnterSystem unterSystem;
		private static TimberSystem timberSystem;

		private static AudioSystem audioSystem;

		public void RegisterSystem(GlobalStateSystem System) { globalStateSystem = System; }

		public void RegisterSystem(PiSystem System) { piSystem = System; }
		public void RegisterSystem(PiPhoneSystem System) { piPhoneSystem = System; }

		public void RegisterSystem(UnterSystem System) { unterSystem = System; }
		public void RegisterSystem(TimberSystem System) { timberSystem = System; }

		public void RegisterSystem(AudioSystem System) { audioSystem = System; }
		// ---------------------------- STATIC ----------------------------

		void Awake()
		{
			// Unity runs Awake before OnEnable, and OnEnable subscribes to these systems' events,
			// so they must be resolved here.
			if (globalStateSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
			}

			if (piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			if (piPhoneSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiPhoneSystem>());
			}

			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}
 
			if (unterSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<UnterSystem>());
			}

			if (audioSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<AudioSystem>());
			}
		}

		void Start()
		{
			// The current enabled states are applied once here, because the subscriptions in
			// OnEnable only report later changes.
			onPiEnabledStateChangedEvent(piSystem.GetEnabledState());

			// The Unter and Timber systems report a bool, so it is mapped onto the enum that the
			// handlers switch on.
			onUnterEnabledStateChangedEvent(unterSystem.GetEnabledState() ? EnableStateEnum.Enable : EnableStateEnum.Disable);
			onTimberEnabledStateChangedEvent(timberSystem.GetEnabledState() ? EnableStateEnum.Enable : EnableStateEnum.Disable);

			// The zero-duration hide is drained on the spot rather than run as a coroutine. The
			// panel therefore starts at standby, faded out and without input focus within this
			// frame, and the in-game state is also set.
			IEnumerator operations = hideOperation(0f);

			while (operations.MoveNext()) {}

			// This runs after the Enable handlers above, which may have added keys, so nothing
			// pulses until a later enable event adds a key again.
			highlightedObjects.Clear();
		}

		void OnEnable()
		{
			piSystem.PiEnabledStateChangedEvent += onPiEnabledStateChangedEvent;
			unterSystem.UnterEnabledStateChangedEvent += onUnterEnabledStateChangedEvent;
			timberSystem.TimberEnabledStateChangedEvent += onTimberEnabledStateChangedEvent;

			closeButton.onClick.AddListener(hideInterface);
		}

		void OnDisable()
		{
			// STATIC
			piSystem.PiEnabledStateChangedEvent -= onPiEnabledStateChangedEvent;
			unterSystem.UnterEnabledStateChangedEvent -= onUnterEnabledStateChangedEvent;
			timberSystem.TimberEnabledStateChangedEvent -= onTimberEnabledStateChangedEvent;

			closeButton.onClick.RemoveListener(hideInterface);
		}

		void OnDestroy()
		{
			// STATIC
			piSystem.PiEnabledStateChangedEvent -= onPiEnabledStateChangedEvent;
			unterSystem.UnterEnabledStateChangedEvent -= onUnterEnabledStateChangedEvent;
			timberSystem.TimberEnabledStateChangedEvent -= onTimberEnabledStateChangedEvent;

			closeButton.onClick.RemoveListener(hideInterface);
		}

		void LateUpdate()
		{
			int length = highlightedObjects.Count;

			if (length <= 0)
			{
				return;
			}

			highlightTimer += Time.deltaTime; 

			// PingPong divided by the duration ramps 0 to 1 to 0. For example, with a duration of
			// 0.5 and a timer of 0.75, PingPong gives 0.25, so the ramp is 0.5. That eases to 0.5,
			// and with scales 0.9 to 1.1 the result is 1.0.
			float evalValue = Easing.EvalEasing(Easing.Type.EaseInOutQuad, Mathf.PingPong(highlightTimer, hightlightDuration) / hightlightDuration);
			Vector3 scalingValue = Vector3.Lerp(Vector3.one * highlightMinScale, Vector3.one * highlightMaxScale, evalValue);
			
			// Every key gets the same scale, so all of them pulse in step.
			for (int i = 0; i < length; ++i)
			{
				RectTransform currentRectTransform = highlightedObjects[i];
				currentRectTransform.localScale = scalingValue;
			}
		}

	#region Pi State Changed
		private void onPiEnabledStateChangedEvent(EnableStateEnum state)
		{
			switch (state)
			{
				case EnableStateEnum.Enable:
				{
					// Clearing the override brings back each Image's own sprite. The Disable
					// branch covers both inventory images with the same scribble sprite.
					keyHomeApp.overrideSprite = null;

					keyInventoryApp.overrideSprite = null;
					mouseInventoryApp.overrideSprite = null;
				} 
				break;
				case EnableStateEnum.Disable:
				{
					keyHomeApp.overrideSprite = scribbleHomeSprite;

					keyInventoryApp.overrideSprite = scribbleInventorySprite;
					mouseInventoryApp.overrideSprite = scribbleInventorySprite;
				} 
				break;
			}
		}
	#endregion

	#region Unter State Changed
	private void onUnterEnabledStateChangedEvent(EnableStateEnum state)
		{
			switch (state)
			{
				case EnableStateEnum.Enable:
				{
					// Only the alpha changes, so the key keeps its place in the layout while
					// hidden.
					keyUnterGroup.alpha = 1f;
					highlightedObjects.Add(keyUnterRectTransform);
				} 
				break;
				case EnableStateEnum.Disable:
				{
					keyUnterGroup.alpha = 0f;
					highlightedObjects.Remove(keyUnterRectTransform);
				} 
				break;
			}
		}
	#endregion

	#region Timber State Changed
	private void onTimberEnabledStateChangedEvent(EnableStateEnum state)
		{
			switch (state)
			{
				case EnableStateEnum.Enable:
				{
					keyTimberGroup.alpha = 1f;
					highlightedObjects.Add(keyTimberRectTransform);
				} 
				break;
				case EnableStateEnum.Disable:
				{
					keyTimberGroup.alpha = 0f;
					highlightedObjects.Remove(keyTimberRectTransform);
				} 
				break;
			}
		}
	#endregion

		[ExposeMethod]
		private void showInterface()
		{
			// The running tween is stopped first so that show and hide never drive the panel
			// together. The new tween starts from its fixed start anchor, not from where the
			// interrupted one stopped.
			if (activeVisibilityCoroutine != null)
			{
				StopCoroutine(activeVisibilityCoroutine);
				activeVisibilityCoroutine = null;
			}

			activeVisibilityCoroutine = StartCoroutine(SetVisibilityState(VisibilityStateEnum.Show));
		}

		private void hideInterface()
		{
			if (activeVisibilityCoroutine != null)
			{
				StopCoroutine(activeVisibilityCoroutine);
				activeVisibilityCoroutine = null;
			}

			activeVisibilityCoroutine = StartCoroutine(SetVisibilityState(VisibilityStateEnum.Hide));
		}

		/// <summary>
		/// This is not an iterator itself, so the sound plays as soon as it is called and only the
		/// returned operation runs over frames. States not listed return null.
		/// </summary>
		public override IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState)
		{
			switch (visibilityState)
			{
				case VisibilityStateEnum.Show:
				{
					audioSystem.PlaySFX(showAudioClip);
					return showOperation(showDuration);
				}
				case VisibilityStateEnum.Hide:
				{
					audioSystem.PlaySFX(hideAudioClip);
					return hideOperation(hideDuration);
				}
			}

			return null;
		}

		private IEnumerator showOperation(float duration)
		{
			// The tutorial state is set before the slide-in begins, whereas hideOperation restores
			// the in-game state only after the slide-out ends.
			globalStateSystem.SetGameState(tutorialStateReference);

			IEnumerator operations = TweenOperations.runParallelOperations(new IEnumerator[] {
				TweenOperations.setGameObjectActive(blockerObject, true),

				TweenOperations.translateAnchoredPosition(contentTransform, standbyPosition.anchoredPosition, activePosition.anchoredPosition, duration, Easing.Type.EaseOutQuart),
				TweenOperations.fadeCanvasGroup(contentGroup, 0f, 1f, duration)
			});

			// The parallel tweens advance once per frame, and input focus is granted only after
			// all of them have finished.
			while (operations.MoveNext()) { yield return null; }

			SetInputFocus(true);
		}

		private IEnumerator hideOperation(float duration)
		{
			// Focus is dropped before the slide-out, so the panel takes no input for the whole
			// animation.
			SetInputFocus(false);

			IEnumerator operations = TweenOperations.runParallelOperations(new IEnumerator[] {
				TweenOperations.setGameObjectActive(blockerObject, false),

				TweenOperations.translateAnchoredPosition(contentTransform, activePosition.anchoredPosition, standbyPosition.anchoredPosition, duration, Easing.Type.EaseOutQuart),
				TweenOperations.fadeCanvasGroup(contentGroup, 1f, 0f, duration)
			});

			while (operations.MoveNext()) { yield return null; }

			globalStateSystem.SetGameState(ingameStateReference);
		}

		protected override void updateInteractableState()
		{
			// Interactable if both the pointer and the inputFocus are active and not disabled, else the interactable state is always false or true
			bool interactableState = (InputSystem.IsPointerActive || inputFocus) && !inputDisabled;

			// One value drives both flags, so when it is false the panel neither accepts input nor
			// catches raycasts.
			contentGroup.interactable = contentGroup.blocksRaycasts = interactableState;
		}

		protected override void updateSelectedGameObject()
		{
			// Just the active button if the pointer is not active
			if (!InputSystem.IsPointerActive && inputFocus)
			{
				// Select the close button
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(closeButton.gameObject);
			}
		}
	}
}
