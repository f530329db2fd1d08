/*
 * Coordinates the phone view and the inventory and dialogue views spawned under this object with
 * the game state, cutscenes and input. Input, dialogue, cutscene and view events land in handlers
 * that check for a running cutscene and the current mode, then start a coroutine through
 * executeCoroutine. Those coroutines show or hide views, move input focus between the phone and an
 * open interface, and set the global game state. activeMode and activeInterface are the shared
 * state: each coroutine reads them to choose its branch and updates them as it goes, so the order
 * of those writes decides what later events do.
 */
using UnityEngine;
using System.Collections;
using ZalveTec.Systems;
using ZalveTec.GlobalState;
using ZalveTec.Databases;
using ZalveTec.Actions;
using System.Collections.Generic;
using ZalveTec.Utils;
using ZalveTec.Settings;

namespace ZalveTec.Larry {
    public class RetroInterfaceController : AInterfaceController, CBComponent<GlobalStateSystem>, CBComponent<InventorySystem>, CBComponent<DialogueSystem>, CBComponent<InputSystem> {

        /// <summary>
        /// Inactive means the phone is hidden, Standalone that it is open on its own, and Interface
        /// that it was opened together with an interface and closes with it.
        /// </summary>
        private enum InterfaceModeEnum {
            Inactive,
            Standalone,
            Interface
        }

        [Header("Prefabs")]
        [SerializeField]
        private PiPhoneView piPhoneViewPrefab;
        [SerializeField]
        private InventoryView inventoryViewPrefab;
        [SerializeField]
        private DialogueView dialogueViewPrefab;

        [Header("Config")]
        [SerializeField]
        [CBDatabaseRefType(typeof(GameStateDatabase))]
        private CBDatabaseRef dialogueStateRef;
        [SerializeField]
        [CBDatabaseRefType(typeof(GameStateDatabase))]
        private CBDatabaseRef ingameMenuStateRef;
        [SerializeField]
        [CBDatabaseRefType(typeof(GameStateDatabase))]
        private CBDatabaseRef ingameStateRef;

        [Header("RunTime DAta")]
        [SerializeField]
        [ReadOnly]
        private InterfaceModeEnum activeMode = InterfaceModeEnum.Inactive;
        [SerializeField]
        [ReadOnly]
        private InterfaceEnum activeInterface = InterfaceEnum.None;
        /// <summary>
        /// Static, so systems registered once are shared by every instance.
        /// </summary>
        private static InventorySystem inventorySystem;
        private static DialogueSystem dialogueSystem;
        private static InputSystem inputSystem;
        private PiPhoneView piPhoneView;

        public void RegisterSystem(InventorySystem System) {
            inventorySystem = System;
        }

        public void RegisterSystem(DialogueSystem System) {
            dialogueSystem = System;
        }

        public void RegisterSystem(InputSystem System) {
            inputSystem = System;
        }

        /// <summary>
        /// Each system is fetched only when none is registered yet.
        /// </summary>
        void Awake() {
            if (globalStateSystem == null) {
                RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            if (actionSystem == null) {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            if (inventorySystem == null) {
                RegisterSystem(SystemManager.GetSystem<InventorySystem>());
            }

            if (dialogueSystem == null) {
                RegisterSystem(SystemManager.GetSystem<DialogueSystem>());
            }
            
            if (inputSystem == null) {
                RegisterSystem(SystemManager.GetSystem<InputSystem>());
            }

            Transform transform = gameObject.GetComponent<Transform>();
            // The views are created here, so the event hookups in OnEnable, which runs after
            // Awake, can rely on them existing.
            piPhoneView = (PiPhoneView) Instantiate(piPhoneViewPrefab, transform);
            // Keyed by the InterfaceEnum value cast to int; only Inventory and Dialogue have
            // entries.
            interfaceViewDict = new Dictionary<int, AInterfaceView>
            {
                { (int)InterfaceEnum.Inventory, (AInterfaceView)Instantiate(inventoryViewPrefab, transform) },
                { (int)InterfaceEnum.Dialogue, (AInterfaceView)Instantiate(dialogueViewPrefab, transform) },
            };
        }

        private void OnEnable() {
            actionSystem.CutsceneStartedEvent += onCutsceneStateChangedState;
            actionSystem.CutsceneEndedEvent += onCutsceneStateChangedState;
            dialogueSystem.StartDialogueEvent += onStartDialogueEvent;
            dialogueSystem.EndDialogueEvent += onEndDialogueEvent;
            inputSystem.ToggleInventoryEvent += onToggleInventoryEvent;
            // The phone toggle input goes through the same handler as the inventory toggle.
            inputSystem.TogglePhoneEvent += onToggleInventoryEvent;
            piPhoneView.PhoneAppToggledEvent += onPhoneAppToggledEvent;
            piPhoneView.PhoneAreaEnteredEvent += onPhoneAreaEnteredEvent;
            piPhoneView.PhoneAreaExitedEvent += onPhoneAreaExitedEvent;

            AInterfaceView interfaceView;
            // Area events are hooked only when the Inventory entry is actually an InventoryView.
            if(interfaceViewDict.TryGetValue((int)InterfaceEnum.Inventory, out interfaceView)) {
                if(interfaceView is InventoryView) {
                    InventoryView inventoryView = interfaceView as InventoryView;
                    inventoryView.AreaEnteredEvent += onInventoryAreaEnteredEvent;
                    inventoryView.AreaExitedEvent += onInventoryAreaExitedEvent;
                }
            }
        }

        private void OnDisable() {
            actionSystem.CutsceneStartedEvent -= onCutsceneStateChangedState;
            actionSystem.CutsceneEndedEvent -= onCutsceneStateChangedState;
            dialogueSystem.StartDialogueEvent -= onStartDialogueEvent;
            dialogueSystem.EndDialogueEvent -= onEndDialogueEvent;
            inputSystem.ToggleInventoryEvent -= onToggleInventoryEvent;
            inputSystem.TogglePhoneEvent -= onToggleInventoryEvent;
            piPhoneView.PhoneAppToggledEvent -= onPhoneAppToggledEvent;
            piPhoneView.PhoneAreaEnteredEvent -= onPhoneAreaEnteredEvent;
            piPhoneView.PhoneAreaExitedEvent -= onPhoneAreaExitedEvent;

            AInterfaceView interfaceView;
            if (interfaceViewDict.TryGetValue((int)InterfaceEnum.Inventory, out interfaceView)) {
                if (interfaceView is InventoryView) {
                    InventoryView inventoryView = interfaceView as InventoryView;
                    inventoryView.AreaEnteredEvent -= onInventoryAreaEnteredEvent;
                    inventoryView.AreaExitedEvent -= onInventoryAreaExitedEvent;
                }
            }
        }

        /// <summary>
        /// Repeats the unsubscribes of OnDisable; removing a handler that is not subscribed has no
        /// effect.
        /// </summary>
        private void OnDestroy() {
            actionSystem.CutsceneStartedEvent -= onCutsceneStateChangedState;
            actionSystem.CutsceneEndedEvent -= onCutsceneStateChangedState;
            dialogueSystem.StartDialogueEvent -= onStartDialogueEvent;
            dialogueSystem.EndDialogueEvent -= onEndDialogueEvent;
            inputSystem.ToggleInventoryEvent -= onToggleInventoryEvent;
            inputSystem.TogglePhoneEvent -= onToggleInventoryEvent;
            piPhoneView.PhoneAppToggledEvent -= onPhoneAppToggledEvent;
            piPhoneView.PhoneAreaEnteredEvent -= onPhoneAreaEnteredEvent;
            piPhoneView.PhoneAreaExitedEvent -= onPhoneAreaExitedEvent;

            AInterfaceView interfaceView;
            if (interfaceViewDict.TryGetValue((int)InterfaceEnum.Inventory, out interfaceView)) {
                if (interfaceView is InventoryView) {
                    InventoryView inventoryView = interfaceView as InventoryView;
                    inventoryView.AreaEnteredEvent -= onInventoryAreaEnteredEvent;
                    inventoryView.AreaExitedEvent -= onInventoryAreaExitedEvent;
                }
            }
        }

        private void Start() {
            // Brings the inventory and the disabled state in line with whether a cutscene is
            // already running.
            onCutsceneStateChangedState();
        }

        /// <summary>
        /// The menu state is set first; the phone gets input focus only after its show has
        /// finished.
        /// </summary>
        private IEnumerator openPhone() {
            globalStateSystem.SetGameState(ingameMenuStateRef);
            activeMode = InterfaceModeEnum.Standalone;
            yield return piPhoneView.SetVisibilityState(VisibilityStateEnum.Show);
            piPhoneView.SetInputFocus(true);
        }

        /// <summary>
        /// The reverse of openPhone: focus is dropped before hiding, and the game state returns to
        /// ingame only after the hide completes.
        /// </summary>
        private IEnumerator closePhone() {
            piPhoneView.SetInputFocus(false);
            yield return piPhoneView.SetVisibilityState(VisibilityStateEnum.Hide);
            activeMode = InterfaceModeEnum.Inactive;
            globalStateSystem.SetGameState(ingameStateRef);
        }

        /// <summary>
        /// Three cases. From Inactive with a non-dialogue target, the interface and the phone are
        /// shown together in Interface mode. With the phone up and Dialogue as the target, whatever
        /// is open is hidden along with the phone, the mode drops to Inactive, and the dialogue is
        /// shown. Anything else, such as Inventory while the phone is Standalone or Dialogue from
        /// Inactive, only shows the target.
        /// </summary>
        private IEnumerator openInterface(CBDatabaseRef stateRef, InterfaceEnum targetInterface) {
            globalStateSystem.SetGameState(stateRef);
            piPhoneView.SetInputFocus(false);

            if(activeMode == InterfaceModeEnum.Inactive && targetInterface != InterfaceEnum.Dialogue) {
                activeMode = InterfaceModeEnum.Interface;
                // Set before showPhone runs, so its focus check sees an open interface and leaves
                // the phone without focus.
                activeInterface = targetInterface;

                IEnumerator showEnumerator = TweenOperations.runParallelOperations(
                    showInterface(activeInterface),
                    showPhone()
                );
                // The parallel enumerator is stepped here once per frame until both operations are
                // done.
                while (showEnumerator.MoveNext()) {
                    yield return null;
                }
                yield break;
            }

            if(activeMode != InterfaceModeEnum.Inactive && targetInterface == InterfaceEnum.Dialogue) {
                // activeInterface is None when the phone is Standalone with no app open, so only
                // the phone needs hiding.
                if (activeInterface != InterfaceEnum.None) {
                    IEnumerator hideEnumerator = TweenOperations.runParallelOperations(
                        hideInterface(activeInterface),
                        hidePhone()
                    );
                    while (hideEnumerator.MoveNext()) {
                        yield return null;
                    }
                } else {
                    yield return hidePhone();
                }
                activeMode = InterfaceModeEnum.Inactive;
            }
            activeInterface = targetInterface;
            yield return showInterface(targetInterface);
        }

        private IEnumerator closeInterface(CBDatabaseRef stateRef, InterfaceEnum targetInterface) {
            // When the phone was opened with the interface (Interface mode, not dialogue), both
            // are hidden and all state resets; otherwise only the target is hidden and the mode
            // stays as it is.
            if (activeMode == InterfaceModeEnum.Interface && activeInterface != InterfaceEnum.Dialogue) {
                IEnumerator hideEnumerator = TweenOperations.runParallelOperations(
                    hideInterface(targetInterface),
                    hidePhone()
                );
                while (hideEnumerator.MoveNext()) {
                    yield return null;
                }

                activeInterface = InterfaceEnum.None;
                activeMode = InterfaceModeEnum.Inactive;
            } else {
                yield return hideInterface(targetInterface);
                activeInterface = InterfaceEnum.None;
            }
            // Focus returns to the phone only if it is still shown with nothing over it; after a
            // dialogue the mode is Inactive, so the phone gets none.
            piPhoneView.SetInputFocus(activeMode != InterfaceModeEnum.Inactive && activeInterface == InterfaceEnum.None);
            globalStateSystem.SetGameState(stateRef);
        }

        /// <summary>
        /// Used for swaps while the phone stays up; passing None as the new interface hands focus
        /// back to the phone.
        /// </summary>
        private IEnumerator switchInterface(InterfaceEnum hideInterface, InterfaceEnum showInterface) {
            piPhoneView.SetInputFocus(false);
            yield return this.hideInterface(hideInterface);
            activeInterface = showInterface;
            yield return this.showInterface(showInterface);
            piPhoneView.SetInputFocus(activeInterface == InterfaceEnum.None);
        }

        /// <summary>
        /// SetVisibilityState may hand back null, which the loop treats as already finished;
        /// afterwards the phone takes focus only if no interface is open.
        /// </summary>
        private IEnumerator showPhone() {
            IEnumerator showEnumerator = piPhoneView.SetVisibilityState(VisibilityStateEnum.Show);

            while (showEnumerator != null && showEnumerator.MoveNext()) {
                yield return null;
            }
            piPhoneView.SetInputFocus(activeInterface == InterfaceEnum.None);
        }

        private IEnumerator hidePhone() {
            // Focus is removed before the hide starts so no input reaches the phone while it is
            // hiding.
            piPhoneView.SetInputFocus(false);
            IEnumerator showEnumerator = piPhoneView.SetVisibilityState(VisibilityStateEnum.Hide);

            while (showEnumerator != null && showEnumerator.MoveNext()) {
                yield return null;
            }
        }

        /// <summary>
        /// With nothing open, the target opens under the menu state. The same interface in
        /// Interface mode closes together with the phone. The same interface in Standalone mode is
        /// swapped for None, leaving the phone open. A different interface is swapped in place.
        /// </summary>
        private void toggleInterface(InterfaceEnum toggledInterface) {
            if (activeInterface == InterfaceEnum.None) {
                executeCoroutine(openInterface(ingameMenuStateRef, toggledInterface));
            } else if(activeInterface == toggledInterface && activeMode == InterfaceModeEnum.Interface) {
                executeCoroutine(closeInterface(ingameStateRef, toggledInterface));
            } else if(activeInterface == toggledInterface && activeMode == InterfaceModeEnum.Standalone) {
                executeCoroutine(switchInterface(activeInterface, InterfaceEnum.None));
            } else {
                executeCoroutine(switchInterface(activeInterface, toggledInterface));
            }
        }

        private void onCutsceneStateChangedState() {
            // Only an open inventory is hidden or reshown; activeInterface is left as it is so the
            // inventory returns when the cutscene ends.
            bool isInactive = !actionSystem.IsCutsceneRunning();

            if (activeInterface == InterfaceEnum.Inventory) {
                if (isInactive) {
                    executeCoroutine(showInterface(InterfaceEnum.Inventory));
                } else {
                    executeCoroutine(hideInterface(InterfaceEnum.Inventory));
                }
            }
            // Passes true while a cutscene runs.
            updateDisabledState(!isInactive);
        }

        private void onStartDialogueEvent(DialogueContext context) {
            executeCoroutine(openInterface(dialogueStateRef, InterfaceEnum.Dialogue));
        }

        private void onEndDialogueEvent() {
            executeCoroutine(closeInterface(ingameStateRef, InterfaceEnum.Dialogue));
        }

        private void onToggleInventoryEvent() {
            // Ignored during cutscenes and dialogue. Standalone becomes Interface, so from
            // Standalone with nothing open this opens the inventory over the phone, and the next
            // press takes the close branch and hides the inventory and the phone together.
            if(!actionSystem.IsCutsceneRunning() && activeInterface != InterfaceEnum.Dialogue) {
                if(activeMode == InterfaceModeEnum.Standalone) {
                    activeMode = InterfaceModeEnum.Interface;
                }
                toggleInterface(InterfaceEnum.Inventory);
            }
        }

        private void onPhoneAppToggledEvent(InterfaceEnum toggleInterface) {
            if(!actionSystem.IsCutsceneRunning() && activeInterface != InterfaceEnum.Dialogue) {
                // The opposite switch: Interface becomes Standalone, so toggling the same app off
                // swaps back to the bare phone instead of hiding it.
                if (activeMode == InterfaceModeEnum.Interface) {
                    activeMode = InterfaceModeEnum.Standalone;
                }
                this.toggleInterface(toggleInterface);
            }
        }

        private void onPhoneAreaEnteredEvent() {
            // The phone opens on its own only when nothing is shown and no cutscene runs.
            if(!actionSystem.IsCutsceneRunning() && activeMode == InterfaceModeEnum.Inactive && activeInterface != InterfaceEnum.Dialogue) {
                executeCoroutine(openPhone());
            }
        }

        private void onPhoneAreaExitedEvent() {
            // Closes only a phone that is open on its own with no app showing.
            if(!actionSystem.IsCutsceneRunning() && activeMode == InterfaceModeEnum.Standalone && activeInterface == InterfaceEnum.None) {
                executeCoroutine(closePhone());
            }
        }

        private void onInventoryAreaEnteredEvent() {
        }

        private void onInventoryAreaExitedEvent() {
            if(!actionSystem.IsCutsceneRunning() && activeInterface == InterfaceEnum.Inventory) {
                // Forcing Interface mode makes toggleInterface close the inventory and the phone
                // together instead of swapping back to the bare phone.
                activeMode = InterfaceModeEnum.Interface;
                toggleInterface(InterfaceEnum.Inventory);
            }
        }
    }
}
