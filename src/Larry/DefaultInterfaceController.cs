/*
 * Coordinates the phone overlay and the full-screen interface views in response to input keys,
 * phone and inventory area events, dialogue start and end, and cutscene changes. Awake resolves
 * the shared systems and instantiates every view under this object, OnEnable subscribes the
 * handlers, and Start syncs with any cutscene already running. All routing rests on two fields:
 * activeMode records whether nothing is open, the phone is driven directly, or an interface was
 * opened by hotkey, and activeInterface records which view is up. Handlers first adjust
 * activeMode, then hand off to toggleInterface or a coroutine that tweens views and switches the
 * game state.
 */
using System.Collections;
using System.Collections.Generic;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.GlobalState;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	public class DefaultInterfaceController : AInterfaceController,
		CBComponent<PiPhoneSystem>,
		CBComponent<InventorySystem>,
		CBComponent<TimberSystem>,
		CBComponent<UnterSystem>,
		CBComponent<DialogueSystem>,
		CBComponent<InputSystem>
	{
		/// <summary>
		/// Inactive means neither phone nor interface is up; Standalone means the phone was opened
		/// or driven directly, so closing an app returns to the phone; Interface means a hotkey
		/// opened the view, so closing it also hides the phone.
		/// </summary>
		private enum InterfaceModeEnum
		{
			Inactive,
			Standalone,
			Interface
		}

		[Header("Prefabs")]
		[SerializeField] private PiPhoneView piPhoneViewPrefab;
		[SerializeField] private InventoryView inventoryViewPrefab;
		[SerializeField] private TimberView timberViewPrefab;
		[SerializeField] private UnterView unterViewPrefab;
		[SerializeField] private DialogueView dialogueViewPrefab;
		[SerializeField] private InstacrapView instcrapViewPrefab;
		
		[Header("Config")]
		[SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef dialogueStateRef;
		/// <summary>
		/// Game state applied while the phone or a menu interface is open.
		/// </summary>
		[SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef ingameMenuStateRef;
		/// <summary>
		/// Game state restored when returning to gameplay.
		/// </summary>
		[SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef ingameStateRef;

		[Header("RunTime Data")]
		[SerializeField, ReadOnly] private InterfaceModeEnum activeMode;
		[SerializeField, ReadOnly] private InterfaceEnum activeInterface;

		/// <summary>
		/// Static, so every instance shares one reference; Awake only fetches systems still null,
		/// and any RegisterSystem call overwrites them for all instances.
		/// </summary>
		private static PiPhoneSystem piPhoneSystem;
		private static InventorySystem inventorySystem;
		private static TimberSystem timberSystem;
	    private static UnterSystem unterSystem;
		private static DialogueSystem dialogueSystem;
	    private static InputSystem inputSystem;

		/// <summary>
		/// Held apart from interfaceViewDict because the phone is shown alongside the other views
		/// rather than in place of them.
		/// </summary>
		private PiPhoneView piPhoneView;

	    public void RegisterSystem(PiPhoneSystem System)
	    {
	        piPhoneSystem = System;
	    }

	    public void RegisterSystem(InventorySystem System)
	    {
	        inventorySystem = System;
	    }

	    public void RegisterSystem(TimberSystem System)
	    {
	        timberSystem = System;
	    }

	    public void RegisterSystem(UnterSystem System)
	    {
	        unterSystem = System;
	    }

	    public void RegisterSystem(DialogueSystem System)
	    {
	        dialogueSystem = System;
	    }

	    public void RegisterSystem(InputSystem System)
	    {
	        inputSystem = System;
	    }

	    /// <summary>
	    /// Resolves systems here so OnEnable, which runs after Awake on an enabled object, can
	    /// subscribe to their events; globalStateSystem and actionSystem are inherited fields.
	    /// </summary>
	    private void Awake()
		{
			if (globalStateSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
			}
			if (actionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ActionSystem>());
			}
			if (inputSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<InputSystem>());
			}

			if (piPhoneSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiPhoneSystem>());
			}
			if (inventorySystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<InventorySystem>());
			}

			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}

		    if (unterSystem == null)
		    {
		        RegisterSystem(SystemManager.GetSystem<UnterSystem>());
		    }

			
			if (dialogueSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<DialogueSystem>());
			}

			Transform rootTransform = gameObject.GetComponent<Transform>();

			piPhoneView = Instantiate(piPhoneViewPrefab, rootTransform);
			
			// Views are keyed by the int value of their InterfaceEnum member, which is how
			// showInterface and hideInterface are passed the target.
			interfaceViewDict = new Dictionary<int, AInterfaceView>
			{
				{ (int) InterfaceEnum.Inventory, Instantiate(inventoryViewPrefab, rootTransform) },
				{ (int) InterfaceEnum.Timber, Instantiate(timberViewPrefab, rootTransform) },
				{ (int) InterfaceEnum.Unter, Instantiate(unterViewPrefab, rootTransform) },
				{ (int) InterfaceEnum.Dialogue, Instantiate(dialogueViewPrefab, rootTransform) },
				{ (int) InterfaceEnum.Instacrap, Instantiate(instcrapViewPrefab, rootTransform) },
			};
		}

		private void OnEnable()
		{
			actionSystem.CutsceneStartedEvent += onCutsceneStateChangedState;
			actionSystem.CutsceneEndedEvent += onCutsceneStateChangedState;

			dialogueSystem.StartDialogueEvent += onStartDialogueEvent;
			dialogueSystem.EndDialogueEvent += onEndDialogueEvent;

			inputSystem.TogglePhoneEvent += onTogglePhoneEvent;
			inputSystem.ToggleInventoryEvent += onToggleInventoryEvent;
			inputSystem.ToggleTimberEvent += onToggleTimberEvent;
		    inputSystem.ToggleUnterEvent += onToggleUnterEvent;

            piPhoneView.PhoneAppToggledEvent += onPhoneAppToggledEvent;
			piPhoneView.PhoneAreaEnteredEvent += onPhoneAreaEnteredEvent;
			piPhoneView.PhoneAreaExitedEvent += onPhoneAreaExitedEvent;

			// The type check keeps a differently typed view under the Inventory key from being
			// cast and subscribed.
			if (interfaceViewDict.TryGetValue((int) InterfaceEnum.Inventory, out AInterfaceView view) && view is InventoryView)
			{
				InventoryView inventoryView = view as InventoryView;
				inventoryView.AreaEnteredEvent += onInventoryAreaEnteredEvent;
				inventoryView.AreaExitedEvent += onInventoryAreaExitedEvent;
			}
		}

		private void OnDisable()
		{
			actionSystem.CutsceneStartedEvent -= onCutsceneStateChangedState;
			actionSystem.CutsceneEndedEvent -= onCutsceneStateChangedState;

			dialogueSystem.StartDialogueEvent -= onStartDialogueEvent;
			dialogueSystem.EndDialogueEvent -= onEndDialogueEvent;

			inputSystem.TogglePhoneEvent -= onTogglePhoneEvent;
			inputSystem.ToggleInventoryEvent -= onToggleInventoryEvent;
			inputSystem.ToggleTimberEvent -= onToggleTimberEvent;
		    inputSystem.ToggleUnterEvent -= onToggleUnterEvent;

            piPhoneView.PhoneAppToggledEvent -= onPhoneAppToggledEvent;
			piPhoneView.PhoneAreaEnteredEvent -= onPhoneAreaEnteredEvent;
			piPhoneView.PhoneAreaExitedEvent -= onPhoneAreaExitedEvent;

			if (interfaceViewDict.TryGetValue((int) InterfaceEnum.Inventory, out AInterfaceView view) && view is InventoryView)
			{
				InventoryView inventoryView = view as InventoryView;
				inventoryView.AreaEnteredEvent -= onInventoryAreaEnteredEvent;
				inventoryView.AreaExitedEvent -= onInventoryAreaExitedEvent;
			}
		}

		/// <summary>
		/// Repeats the OnDisable unsubscriptions; removing a handler that is no longer attached
		/// leaves a C# event unchanged.
		/// </summary>
		private void OnDestroy()
		{
			actionSystem.CutsceneStartedEvent -= onCutsceneStateChangedState;
			actionSystem.CutsceneEndedEvent -= onCutsceneStateChangedState;

			dialogueSystem.StartDialogueEvent -= onStartDialogueEvent;
			dialogueSystem.EndDialogueEvent -= onEndDialogueEvent;

			inputSystem.TogglePhoneEvent -= onTogglePhoneEvent;
			inputSystem.ToggleInventoryEvent -= onToggleInventoryEvent;
			inputSystem.ToggleTimberEvent -= onToggleTimberEvent;
		    inputSystem.ToggleUnterEvent -= onToggleUnterEvent;

            piPhoneView.PhoneAppToggledEvent -= onPhoneAppToggledEvent;
			piPhoneView.PhoneAreaEnteredEvent -= onPhoneAreaEnteredEvent;
			piPhoneView.PhoneAreaExitedEvent -= onPhoneAreaExitedEvent;

			if (interfaceViewDict.TryGetValue((int) InterfaceEnum.Inventory, out AInterfaceView view) && view is InventoryView)
			{
				InventoryView inventoryView = view as InventoryView;
				inventoryView.AreaEnteredEvent -= onInventoryAreaEnteredEvent;
				inventoryView.AreaExitedEvent -= onInventoryAreaExitedEvent;
			}
		}

		/// <summary>
		/// Applies the current cutscene state once at startup, so inventory visibility and the
		/// disabled state match a cutscene that began before this object started.
		/// </summary>
		private void Start()
		{
			onCutsceneStateChangedState();
		}

		// structure functions
		private IEnumerator openPhone()
		{
			// Game state changes before the show tween, while input focus is granted only after
			// the phone is fully visible.
			globalStateSystem.SetGameState(ingameMenuStateRef);

			activeMode = InterfaceModeEnum.Standalone;

			yield return piPhoneView.SetVisibilityState(VisibilityStateEnum.Show);
			piPhoneView.SetInputFocus(true);
		}

		private IEnumerator closePhone()
		{
			// Focus is dropped before hiding so the phone takes no input during the hide
			// animation.
			piPhoneView.SetInputFocus(false);
			yield return piPhoneView.SetVisibilityState(VisibilityStateEnum.Hide);

			activeMode = InterfaceModeEnum.Inactive;

			globalStateSystem.SetGameState(ingameStateRef);
		}

		private IEnumerator openInterface(CBDatabaseRef stateRef, InterfaceEnum targetInterface)
		{
			globalStateSystem.SetGameState(stateRef);

			piPhoneView.SetInputFocus(false);

			// Non-dialogue interfaces appear together with the phone; dialogue instead clears
			// everything else and shows alone.
			if (targetInterface != InterfaceEnum.Dialogue)
			{
				// Standalone is kept as is, so an app opened from the phone closes back to the
				// phone rather than closing it.
				if (activeMode == InterfaceModeEnum.Inactive)
				{
					activeMode = InterfaceModeEnum.Interface;
				}

				activeInterface = targetInterface;

				IEnumerator showEnumerator = TweenOperations.runParallelOperations(
					showInterface(activeInterface),
					showPhone()
				);

				// Drives the combined enumerator one step per frame, discarding whatever it
				// yields.
				while (showEnumerator.MoveNext())
				{
					yield return null;
				}
			}
			else
			{
				// Any open phone and interface are hidden first and the mode reset, so dialogue
				// never runs with the phone up.
				if (activeMode != InterfaceModeEnum.Inactive)
				{
					IEnumerator hideEnumerator = TweenOperations.runParallelOperations(
						hideInterface(activeInterface),
						hidePhone()
					);

					while (hideEnumerator.MoveNext())
					{
						yield return null;
					}

					activeMode = InterfaceModeEnum.Inactive;
				}

				activeInterface = targetInterface;

				IEnumerator showEnumerator = TweenOperations.runParallelOperations(
					showInterface(activeInterface)
				);

				while (showEnumerator.MoveNext())
				{
					yield return null;
				}
			}
		}

		private IEnumerator closeInterface(CBDatabaseRef stateRef, InterfaceEnum targetInterface)
		{
			// A hotkey-opened interface closes together with the phone; otherwise, as in
			// Standalone or for dialogue, only the target view is hidden.
			if (activeMode == InterfaceModeEnum.Interface && activeInterface != InterfaceEnum.Dialogue)
			{
				IEnumerator hideEnumator = TweenOperations.runParallelOperations(
					hideInterface(targetInterface),
					hidePhone()
				);

				while (hideEnumator.MoveNext())
				{
					yield return null;
				}

				activeMode = InterfaceModeEnum.Inactive;
			}
			else
			{
				IEnumerator hideEnumator = hideInterface(targetInterface);

				while (hideEnumator.MoveNext())
				{
					yield return null;
				}
			}

			activeInterface = InterfaceEnum.None;

			// The phone regains focus only if it is still shown; after a dialogue activeMode is
			// Inactive, so focus stays off.
			piPhoneView.SetInputFocus(activeMode != InterfaceModeEnum.Inactive && activeInterface == InterfaceEnum.None);

			globalStateSystem.SetGameState(stateRef);
		}

		/// <summary>
		/// The parameters shadow the showInterface and hideInterface methods, which is why the
		/// calls below go through this.
		/// </summary>
		private IEnumerator switchInterface(InterfaceEnum hideInterface, InterfaceEnum showInterface)
		{
			piPhoneView.SetInputFocus(false);

			// Hides the old view completely before the new one starts showing; the game state is
			// left unchanged.
			yield return this.hideInterface(hideInterface);

			activeInterface = showInterface;

			yield return this.showInterface(showInterface);

			// Switching to None, as when going back to the phone's home, hands focus back to the
			// phone.
			piPhoneView.SetInputFocus(activeInterface == InterfaceEnum.None);
		}

		private IEnumerator showPhone()
		{
			IEnumerator enumerator = piPhoneView.SetVisibilityState(VisibilityStateEnum.Show);
			// Tolerates a null enumerator from SetVisibilityState and then simply skips the wait.
			while (enumerator != null && enumerator.MoveNext())
			{
				yield return null;
			}

			// Focus goes to the phone only if no interface sits over it; openInterface therefore
			// leaves it unfocused.
			piPhoneView.SetInputFocus(activeInterface == InterfaceEnum.None);
		}

		private IEnumerator hidePhone()
		{
			piPhoneView.SetInputFocus(false);

			IEnumerator enumerator = piPhoneView.SetVisibilityState(VisibilityStateEnum.Hide);
			while (enumerator != null && enumerator.MoveNext())
			{
				yield return null;
			}
		}

		/// <summary>
		/// Example: inventory opened by hotkey (Interface mode) and the Timber key pressed gives
		/// switchInterface(Inventory, Timber); pressing the inventory key instead closes both views
		/// back to ingame.
		/// </summary>
		private void toggleInterface(InterfaceEnum toggledInterface)
		{
			if (activeInterface == InterfaceEnum.None)
			{
				executeCoroutine(openInterface(ingameMenuStateRef, toggledInterface));
			}
			// close interface and return back to ingame
			else if (activeInterface == toggledInterface && activeMode == InterfaceModeEnum.Interface)
			{
				executeCoroutine(closeInterface(ingameStateRef, toggledInterface));
			}
			// close from interface menu
			else if (activeInterface == toggledInterface && activeMode == InterfaceModeEnum.Standalone)
			{
				// The phone stays up and only the app view is hidden.
				executeCoroutine(switchInterface(activeInterface, InterfaceEnum.None));
			}
			else
			{
				executeCoroutine(switchInterface(activeInterface, toggledInterface));
			}
		}

		// event handlers
		private void onCutsceneStateChangedState()
		{
			// cutsceneMode is fixed at true, so the branches mean no cutscene running and cutscene
			// running.
			bool cutsceneMode = true;
			bool isCutsceneRunning = actionSystem.IsCutsceneRunning();

			// Only the inventory view is hidden and re-shown around cutscenes; other active
			// interfaces are left untouched.
			if (activeInterface == InterfaceEnum.Inventory)
			{
				if (isCutsceneRunning != cutsceneMode)
				{
					executeCoroutine(showInterface(InterfaceEnum.Inventory));
				}
				else if (isCutsceneRunning == cutsceneMode)
				{
					executeCoroutine(hideInterface(InterfaceEnum.Inventory));
				}
			}

			updateDisabledState(isCutsceneRunning);
		}

		private void onStartDialogueEvent(DialogueContext context)
		{
			executeCoroutine(openInterface(dialogueStateRef, InterfaceEnum.Dialogue));
		}

		private void onEndDialogueEvent()
		{
			executeCoroutine(closeInterface(ingameStateRef, InterfaceEnum.Dialogue));
		}

		// input handlers
		private void onTogglePhoneEvent()
		{
			// The phone key is ignored for the whole dialogue.
			if (activeInterface == InterfaceEnum.Dialogue) { return; }

			if (activeMode == InterfaceModeEnum.Inactive)
			{
				executeCoroutine(openPhone());
			}
			else if (activeInterface == InterfaceEnum.None)
			{
				executeCoroutine(closePhone());
			}
			else
			{
				// An interface is over the phone, so the key returns to the phone's home instead
				// of closing it.
				executeCoroutine(switchInterface(activeInterface, InterfaceEnum.None));
			}
		}

		private void onToggleInventoryEvent()
		{
			// Hotkeys are blocked during cutscenes and dialogue.
			if (actionSystem.IsCutsceneRunning() || activeInterface == InterfaceEnum.Dialogue) { return; }

			// Promotes Standalone to Interface so that closing this interface also hides the
			// phone.
			if (activeMode == InterfaceModeEnum.Standalone)
			{
				activeMode = InterfaceModeEnum.Interface;
			}

			toggleInterface(InterfaceEnum.Inventory);
		}

		private void onToggleTimberEvent()
		{
			// Timber additionally requires its system to report itself enabled.
			if (actionSystem.IsCutsceneRunning() || activeInterface == InterfaceEnum.Dialogue || timberSystem.GetEnabledState() == false) { return; }

			if (activeMode == InterfaceModeEnum.Standalone)
			{
				activeMode = InterfaceModeEnum.Interface;
			}

			toggleInterface(InterfaceEnum.Timber);
		}

		private void onToggleUnterEvent()
		{
			// Unter additionally requires its system to report itself enabled.
			if (actionSystem.IsCutsceneRunning() || activeInterface == InterfaceEnum.Dialogue || unterSystem.GetEnabledState() == false) { return; }

			if (activeMode == InterfaceModeEnum.Standalone)
			{
				activeMode = InterfaceModeEnum.Interface;
			}

			toggleInterface(InterfaceEnum.Unter);
		}

		// phone input handlers
		private void onPhoneAppToggledEvent(InterfaceEnum toggleInterface)
		{
			if (actionSystem.IsCutsceneRunning() || activeInterface == InterfaceEnum.Dialogue) { return; }

			// The reverse of the hotkey handlers: demoting to Standalone makes a later close
			// return to the phone.
			if (activeMode == InterfaceModeEnum.Interface)
			{
				activeMode = InterfaceModeEnum.Standalone;
			}

			// The parameter shadows the toggleInterface method, hence the call through this.
			this.toggleInterface(toggleInterface);
		}
		private void onPhoneAreaEnteredEvent()
		{
			// Opens the phone only when nothing is showing, so entering the area never interrupts
			// an open interface.
			if (!actionSystem.IsCutsceneRunning() && activeMode == InterfaceModeEnum.Inactive && activeInterface != InterfaceEnum.Dialogue)
			{
				executeCoroutine(openPhone());
			}
		}

		private void onPhoneAreaExitedEvent()
		{
			// Closes only a phone that is up on its own; an open app keeps it shown.
			if (!actionSystem.IsCutsceneRunning() && activeMode == InterfaceModeEnum.Standalone && activeInterface == InterfaceEnum.None)
			{
				executeCoroutine(closePhone());
			}
		}

		// local input handlers
		private void onInventoryAreaEnteredEvent()
		{
		}

		private void onInventoryAreaExitedEvent()
		{
			// Forcing Interface mode sends toggleInterface down its close path: with Inventory
			// active it runs closeInterface(ingameStateRef, Inventory), hiding inventory and phone
			// and returning to gameplay.
			if (!actionSystem.IsCutsceneRunning() && activeInterface == InterfaceEnum.Inventory)
			{
				activeMode = InterfaceModeEnum.Interface;
				toggleInterface(InterfaceEnum.Inventory);
			}
		}
	}
}
