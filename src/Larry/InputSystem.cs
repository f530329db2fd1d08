/*
 * Turns raw player input into game actions each frame, choosing what input does from the current
 * game state and the active input device. Awake builds two lookup tables: one from device class to
 * the controller that reads that device, and one from game-state key to an ordered list of
 * condition/action pairs. Update then finds the active device and refreshes the shared
 * InputContext from the other systems. It moves the cursor, checks the boss-screen toggle in every
 * state, and runs every pair whose condition holds for the current state. Hotspot actions either
 * start at once or are stored in inputAction until the current character raises
 * DestinationReachedEvent. A destination change or a menu/phone/inventory/Timber/Unter toggle
 * discards a stored action.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;
using ZalveTec.InControl;
using ZalveTec.AI;
using ZalveTec.Databases;
using ZalveTec.GlobalState;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Expressions;
using ZalveTec.Cameras;
using System.Collections.ObjectModel;

namespace ZalveTec.Larry
{
    /// <summary>
    /// System to handle all the user input.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class InputSystem : CBSystem
    {
        #region public types
        /// <summary>
        /// Inspector pairing of a device class with the controller that reads it. Awake keys these
        /// by the int value of the class with Dictionary.Add, so two entries with the same class
        /// throw there.
        /// </summary>
        [System.Serializable]
        public class InputDeviceController
        {
            public InputDeviceClass InputDevice;
            public BaseInputController Controller;
        }

        public delegate void EmptyDelegate();
        public delegate void InputDeviceDelegate(InputDevice inputDevice);
        #endregion

        #region private members
        /// <summary>
        /// Device classes treated as pointer-driven by IsPointerActive. Unknown is included, so an
        /// unclassified device also counts as a pointer.
        /// </summary>
        public static readonly ReadOnlyCollection<InputDeviceClass> PointerDevices = new ReadOnlyCollection<InputDeviceClass>(new List<InputDeviceClass>
        {
            InputDeviceClass.Unknown,
            InputDeviceClass.Mouse,
            InputDeviceClass.Keyboard
        });

        /// <summary>
        /// isActiveExpression gates only the state-table actions in Update. When it evaluates
        /// false, the cursor still moves and the boss-screen toggle still works.
        /// </summary>
        [Header("Config")]
        [SerializeField] private CBBoolExpressionLink isActiveExpression = null; // Boolean expression to check if input is active
        /// <summary>
        /// Must be assigned, since Awake iterates it without a null check. Each device class may
        /// appear at most once.
        /// </summary>
        [SerializeField] private InputDeviceController[] inputController = null; // References to all input controllers that can be used

        /// <summary>
        /// The KeyIds of these four state assets become the keys of inputActions. They must be
        /// distinct and non-null, because the collection initializer in Awake calls Add.
        /// </summary>
        [Header("GameState Refs")]
        [SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef menuState = null; // Reference to the menu state asset
        [SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef loadingState = null; // Reference to the loading state asset
        [SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef ingameState = null; // Reference to the ingame state asset
        [SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef ingameMenuState = null; // Reference to the ingamemenu state asset

        /// <summary>
        /// Every dependency below is dereferenced without a null check in OnEnable, OnDisable and
        /// Update, so all must be assigned.
        /// </summary>
        [Header("System dependencies")]
        [SerializeField] private GlobalStateSystem globalStateSystem = null; // Reference to the global state system
        [SerializeField] private ActionSystem actionSystem = null; // Reference to the action system
        [SerializeField] private HotspotSystem hotspotSystem = null; // Reference to the hotspot system
        [SerializeField] private InventorySystem inventorySystem = null; // Reference to the inventory system
        [SerializeField] private CharacterSystem characterSystem = null; // Reference to the character system
        [SerializeField] private CameraSystem cameraSystem = null; // Reference to the camera system

        /// <summary>
        /// The fields below are filled at runtime by Start, Update and the event handlers, not set
        /// in the inspector.
        /// </summary>
        [Header("RunTime Data")]
        [ReadOnly, SerializeField] private ACameraComponent currentCamera = null; // Reference to the currently active camera
        /// <summary>
        /// Changed only through onCurrentCharacterChangedEvent, so the destination-event
        /// subscriptions always belong to the character stored here.
        /// </summary>
        [ReadOnly, SerializeField] private CharacterComponent currentCharacter = null; // Reference to the currently running character
        /// <summary>
        /// Screen-space pixels, kept within 0..Screen.width and 0..Screen.height by Update. z stays
        /// 0 because every assignment comes from a Vector2.
        /// </summary>
        [ReadOnly, SerializeField] private Vector3 cursorPosition = Vector3.zero; // The current position of the cursor
        /// <summary>
        /// Null means no hotspot action is waiting. stopCharacterMovement reads it so that
        /// releasing movement input does not stop a walk towards a hotspot.
        /// </summary>
        private InputAction inputAction = null; // The current input action that needs to be executed

        /// <summary>
        /// One instance is created in Awake and shared with every controller and condition. Its
        /// flags are rewritten each Update, and its character and camera are set by the change
        /// handlers.
        /// </summary>
        [SerializeField] private InputContext inputContext = null;
        /// <summary>
        /// The last active device seen by Update. It is compared by reference to detect a switch,
        /// and stays null until the first Update.
        /// </summary>
        private InputDevice inputDevice = null;
        /// <summary>
        /// Keyed by (int)InputDeviceClass. Update uses it to pick the controller for the active
        /// device.
        /// </summary>
        private Dictionary<int, BaseInputController> inputControllerDict = null;
        /// <summary>
        /// Keyed by game-state KeyId. Each list's order is the order in which its pairs are
        /// evaluated within one frame.
        /// </summary>
        private Dictionary<string, List<InputConditionActionTuple>> inputActions;
        #endregion

        #region events
        /// <summary>
        /// These events are raised by the protected handler methods below. Each raise is guarded,
        /// so having no subscribers is harmless.
        /// </summary>
        public event EmptyDelegate SkipTextInputEvent;
        public event EmptyDelegate SkipCutsceneInputEvent;

        public event EmptyDelegate ShowSnoopsEvent;
        public event EmptyDelegate HideSnoopsEvent;
        public event EmptyDelegate ToggleSnoopsEvent;

        public event EmptyDelegate ToggleBossKeyEvent;

        /// <summary>
        /// Raising any of these toggle events first discards a pending hotspot action through
        /// clearCurrentAction.
        /// </summary>
        public event EmptyDelegate ToggleMenuEvent;
        public event EmptyDelegate TogglePhoneEvent;
        public event EmptyDelegate ToggleInventoryEvent;
        public event EmptyDelegate ToggleTimberEvent;
        public event EmptyDelegate ToggleUnterEvent;
        /// <summary>
        /// Raised only when the new device's class has a configured controller.
        /// </summary>
        public event InputDeviceDelegate InputDeviceChangedEvent;
        #endregion

        #region properties
        /// <summary>
        /// Reads the device manager directly instead of the cached inputDevice, so it works without
        /// an instance. It can differ from inputDevice until the next Update.
        /// </summary>
        public static bool IsPointerActive
        {
            get
            {
                return PointerDevices.Contains(CBInputDeviceManager.ActiveInputDevice.DeviceClass);
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Returns the value computed in the last Update. Before Start runs it is Vector3.zero.
        /// </summary>
        public Vector3 GetCursorPosition()
        {
            return cursorPosition;
        }

        /// <summary>
        /// Null until the first Update has seen an active device.
        /// </summary>
        public InputDevice GetInputDevice()
        {
            return inputDevice;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Unity runs Awake before OnEnable, which matters here: the handlers called from OnEnable
        /// write into inputContext, so it must already exist.
        /// </summary>
        protected void Awake()
        {
            inputContext = new InputContext();

            inputControllerDict = new Dictionary<int, BaseInputController>();
            foreach(InputDeviceController deviceController in inputController)
            {
                inputControllerDict.Add((int) deviceController.InputDevice, deviceController.Controller);
            }

            // In the menu state, only the menu toggle reacts to input.
            List<InputConditionActionTuple> menuInputActions = new List<InputConditionActionTuple>
            {
                new InputConditionActionTuple(InputConditions.ToggleMenu, toggleMenu)
            };

            // While loading, only the snoops toggle reacts.
            List<InputConditionActionTuple> loadingInputActions = new List<InputConditionActionTuple>
            {
                new InputConditionActionTuple(InputConditions.ToggleSnoops, toggleSnoops)
            };

            // All matching pairs fire in the same frame, in this order. For example, a frame
            // satisfying both SkipText and UseHotspot first skips text and then starts the hotspot
            // action.
            List<InputConditionActionTuple> ingameInputActions = new List<InputConditionActionTuple>
            {
                new InputConditionActionTuple(InputConditions.SkipText, skipTexts),
                new InputConditionActionTuple(InputConditions.SkipCutscenes, skipCutsenes),
                new InputConditionActionTuple(InputConditions.StartCharacterMovement, startCharacterMovement),
                new InputConditionActionTuple(InputConditions.StopCharacterMovement, stopCharacterMovement),
                new InputConditionActionTuple(InputConditions.UseHotspot, executeHotspotInteraction),
                new InputConditionActionTuple(InputConditions.QuickUseHotspot, executeHotspotInteractionImmediate),
                new InputConditionActionTuple(InputConditions.ExamineHotspot, executeHotspotExamine),
                new InputConditionActionTuple(InputConditions.UseItem, executeUseItem),
                new InputConditionActionTuple(InputConditions.UnequipItem, executeUnequipItem),
                new InputConditionActionTuple(InputConditions.ShowSnoops, showSnoops),
                new InputConditionActionTuple(InputConditions.HideSnoops, hideSnoops),
                new InputConditionActionTuple(InputConditions.ToggleSnoops, toggleSnoops),
                new InputConditionActionTuple(InputConditions.ToggleMenu, toggleMenu),
                new InputConditionActionTuple(InputConditions.TogglePhone, togglePhone),
                new InputConditionActionTuple(InputConditions.ToggleInventory, toggleInventory),
                new InputConditionActionTuple(InputConditions.ToggleUnter, toggleUnter),
                new InputConditionActionTuple(InputConditions.ToggleTimber, toggleTimber),
            };

            // Item actions replace hotspot and movement actions here. The list has no ToggleMenu
            // pair, so in this state the menu is toggled only through the public ToggleMenu
            // method.
            List<InputConditionActionTuple> ingameMenuInputActions = new List<InputConditionActionTuple>
            {
                new InputConditionActionTuple(InputConditions.SkipText, skipTexts),
                new InputConditionActionTuple(InputConditions.SkipCutscenes, skipCutsenes),
                new InputConditionActionTuple(InputConditions.CombineItem, executeCombineItem),
                new InputConditionActionTuple(InputConditions.ExamineItem, executeExamineItem),
                new InputConditionActionTuple(InputConditions.EquipItem, executeEquipItem),
                new InputConditionActionTuple(InputConditions.UnequipItem, executeUnequipItem),
                new InputConditionActionTuple(InputConditions.ToggleSnoops, toggleSnoops),
                new InputConditionActionTuple(InputConditions.TogglePhone, togglePhone),
                new InputConditionActionTuple(InputConditions.ToggleInventory, toggleInventory),
                new InputConditionActionTuple(InputConditions.ToggleUnter, toggleUnter),
                new InputConditionActionTuple(InputConditions.ToggleTimber, toggleTimber)
            };
            
            inputActions = new Dictionary<string, List<InputConditionActionTuple>>
            {
                { menuState.KeyId, menuInputActions },
                { loadingState.KeyId, loadingInputActions },
                { ingameState.KeyId, ingameInputActions },
                { ingameMenuState.KeyId, ingameMenuInputActions }
            };
        }

        /// <summary>
        /// Centers the cursor on screen, for example (960, 540) on a 1920x1080 screen.
        /// </summary>
        protected void Start()
        {
            cursorPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        }

        /// <summary>
        /// Each subscription is followed by a direct call with the current value. This way the
        /// character and camera fields, and the context, are correct before any change event
        /// arrives.
        /// </summary>
        protected void OnEnable()
        {
            actionSystem.CutsceneStartedEvent += onCutsceneStartEvent;
            actionSystem.CutsceneEndedEvent += onCutsceneEndedEvent;

            hotspotSystem.HotspotSelectedEvent += onHotspotSelectedEvent;
            hotspotSystem.HotspotDeselectedEvent += onHotspotDeselectedEvent;

            characterSystem.CurrentCharacterChangedEvent += onCurrentCharacterChangedEvent;
            // Passes the main character's ref together with the current character component. The
            // handler keeps the component and moves the destination subscriptions onto it.
            onCurrentCharacterChangedEvent(characterSystem.GetMainCharacter(), characterSystem.CurrentCharacter);

            cameraSystem.MainCamerasChangedEvent += onMainCameraChangedEvent;
            // The handler takes the first camera of this list as the active one.
            onMainCameraChangedEvent(cameraSystem.MainCameras);

            inventorySystem.EquippedItemChangedEvent += onEquippedItemChangedEvent;
            inventorySystem.EquippedItemClearedEvent += onEquippedItemClearedEvent;
            onEquippedItemChangedEvent(inventorySystem.GetEquippedItem());

            inventorySystem.SelectedItemChangedEvent += onSelectedItemChangedEvent;
            inventorySystem.SelectedItemClearedEvent += onSelectedItemClearedEvent;
            onSelectedItemChangedEvent(inventorySystem.GetSelectedItem());
        }

        /// <summary>
        /// Removes the same handlers that OnEnable added, so a disabled system receives no
        /// callbacks from the other systems.
        /// </summary>
        protected void OnDisable()
        {
            actionSystem.CutsceneStartedEvent -= onCutsceneStartEvent;
            actionSystem.CutsceneEndedEvent -= onCutsceneEndedEvent;

            hotspotSystem.HotspotSelectedEvent -= onHotspotSelectedEvent;
            hotspotSystem.HotspotDeselectedEvent -= onHotspotDeselectedEvent;

            characterSystem.CurrentCharacterChangedEvent -= onCurrentCharacterChangedEvent;

            cameraSystem.MainCamerasChangedEvent -= onMainCameraChangedEvent;

            inventorySystem.EquippedItemChangedEvent -= onEquippedItemChangedEvent;
            inventorySystem.EquippedItemClearedEvent -= onEquippedItemClearedEvent;

            inventorySystem.SelectedItemChangedEvent -= onSelectedItemChangedEvent;
            inventorySystem.SelectedItemClearedEvent -= onSelectedItemClearedEvent;
        }

        /// <summary>
        /// Removes the same set of handlers as OnDisable.
        /// </summary>
        protected void OnDestroy()
        {
            actionSystem.CutsceneStartedEvent -= onCutsceneStartEvent;
            actionSystem.CutsceneEndedEvent -= onCutsceneEndedEvent;

            hotspotSystem.HotspotSelectedEvent -= onHotspotSelectedEvent;
            hotspotSystem.HotspotDeselectedEvent -= onHotspotDeselectedEvent;

            characterSystem.CurrentCharacterChangedEvent -= onCurrentCharacterChangedEvent;

            cameraSystem.MainCamerasChangedEvent -= onMainCameraChangedEvent;

            inventorySystem.EquippedItemChangedEvent -= onEquippedItemChangedEvent;
            inventorySystem.EquippedItemClearedEvent -= onEquippedItemClearedEvent;

            inventorySystem.SelectedItemChangedEvent -= onSelectedItemChangedEvent;
            inventorySystem.SelectedItemClearedEvent -= onSelectedItemClearedEvent;
        }

        /// <summary>
        /// The work runs in this order: detect a device change, refresh the context flags, move the
        /// cursor, check the boss toggle, then run the state's pairs. The context must be fresh
        /// before any condition reads it.
        /// </summary>
        protected void Update()
        {
            InputDevice activeInputDevice = CBInputDeviceManager.ActiveInputDevice;
            // On the first frame inputDevice is null, so this branch runs once at startup and
            // caches the device.
            if (inputDevice != activeInputDevice)
            {
                inputDevice = activeInputDevice;
                Debug.Log(string.Format("[INPUT] Input Device Changed [{0}, {1}, {2}]", inputDevice.Name, inputDevice.DeviceClass, inputDevice.DeviceStyle));
                // inputDevice is updated even for a class with no controller. In that case the
                // event is not raised, and the TryGetValue below fails, so no input is processed
                // while that device is active.
                if (inputControllerDict.ContainsKey((int) inputDevice.DeviceClass))
                {
                    throwActiveInputDeviceChangedEvent(inputDevice);
                }
            }

            // These four flags describe this frame's state for the conditions evaluated below.
            inputContext.IsCutsceneRunning = actionSystem.IsCutsceneRunning();
            inputContext.IsItemEquipped = inventorySystem.GetEquippedItem() != null;
            inputContext.IsItemSelected = inventorySystem.GetSelectedItem() != null;
            inputContext.IsHotspotSelected = hotspotSystem.GetHotspot() != null;

            BaseInputController activeController;
            if (inputDevice != null && inputControllerDict.TryGetValue((int) inputDevice.DeviceClass, out activeController))
            {
                // The controller gets the previous cursor and returns the next one, which is then
                // clamped. On a 1920-wide screen, an x of -15 becomes 0 and an x of 2000 becomes
                // 1920.
                Vector2 nextCursor = activeController.GetCursorPosition(inputContext, cursorPosition);
                cursorPosition = new Vector2(Mathf.Clamp(nextCursor.x, 0f, Screen.width), Mathf.Clamp(nextCursor.y, 0f, Screen.height));

                // Checked outside the state table and the isActiveExpression gate, so the boss
                // screen can be toggled in any game state.
                if (InputConditions.ToggleBossScreen(activeController, inputContext))
                {
                    toggleBossScreen(activeController);
                }

                List<InputConditionActionTuple> currentInputTuples;
                // If the current game state's KeyId is not one of the four configured states, no
                // pair runs this frame.
                if (isActiveExpression.GetValue() && inputActions.TryGetValue(globalStateSystem.GetGameState().KeyId, out currentInputTuples))
                {
                    // Every pair is evaluated, not just the first that matches, so several actions
                    // can run in one frame.
                    foreach (InputConditionActionTuple inputActionTuple in currentInputTuples)
                    {
                        if (inputActionTuple.Evaluate(activeController, inputContext))
                        {
                            inputActionTuple.Execute(activeController);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Seeds the target with the character's aligned position. The controller may overwrite it
        /// through ref, and a target is set only if the controller returns true.
        /// </summary>
        protected void startCharacterMovement(BaseInputController inputController)
        {
            if (currentCharacter != null)
            {
                Vector3 nextPosition = currentCharacter.GetAlignedPosition().position;
                if (inputController.GetMovementTargetPosition(inputContext, ref nextPosition))
                {
                    currentCharacter.SetTarget(nextPosition, inputController.GetMovementTargetType(inputContext));
                }
            }
        }

        /// <summary>
        /// Stops the character only when no hotspot action is pending. Otherwise a walk started by
        /// startCurrentAction keeps going.
        /// </summary>
        protected void stopCharacterMovement(BaseInputController inputController)
        {
            if (currentCharacter != null)
            {
                if (inputAction == null)
                {
                    currentCharacter.Stop();
                }
            }
        }

        /// <summary>
        /// Hands the hotspot's regular interaction to startCurrentAction, which decides whether to
        /// walk there first or run it at once.
        /// </summary>
        protected void executeHotspotInteraction(BaseInputController inputController)
        {
            HotspotComponent hotspot = hotspotSystem.GetHotspot();
            if (hotspot != null)
            {
                startCurrentAction(hotspot, hotspot.OnInteract);
            }
        }

        /// <summary>
        /// Same as executeHotspotInteraction but uses the hotspot's quick-interaction ref.
        /// </summary>
        protected void executeHotspotInteractionImmediate(BaseInputController inputController)
        {
            HotspotComponent hotspot = hotspotSystem.GetHotspot();
            if (hotspot != null)
            {
                startCurrentAction(hotspot, hotspot.OnQuickInteract);
            }
        }

        /// <summary>
        /// The character is stopped and turned towards the hotspot first. startCurrentAction may
        /// still send it walking if the examine ref is not immediate and the character is away from
        /// the walk-to point.
        /// </summary>
        protected void executeHotspotExamine(BaseInputController inputController)
        {
            HotspotComponent hotspot = hotspotSystem.GetHotspot();
            if (hotspot != null)
            {
                if (currentCharacter != null)
                {
                    currentCharacter.Stop();
                    // The vector from the character to the hotspot's look-at point is converted
                    // into a facing alignment.
                    currentCharacter.SetAlignment((hotspotSystem.GetHotspot().GetLookAtPosition() - currentCharacter.GetPosition()).GetAlignment());
                }
                startCurrentAction(hotspot, hotspot.OnExamine);
            }
        }

        /// <summary>
        /// Acts only when a hotspot is selected and an item is equipped. If the hotspot provides an
        /// action for the item, that action runs through startCurrentAction. Otherwise the
        /// character faces the hotspot and the inventory's fallback for the item is triggered.
        /// </summary>
        protected void executeUseItem(BaseInputController inputController)
        {
            HotspotComponent hotspot = hotspotSystem.GetHotspot();
            CBDatabaseRef equippedItem = inventorySystem.GetEquippedItem();
            if (hotspot != null && equippedItem != null)
            {
                HotspotActionRef hotspotRef;
                if (hotspot.OnItemDropped(equippedItem, out hotspotRef))
                {
                    startCurrentAction(hotspot, hotspotRef);
                }
                else
                {
                    if (currentCharacter != null)
                    {
                        currentCharacter.Stop();
                        currentCharacter.SetAlignment((hotspot.GetLookAtPosition() - currentCharacter.GetPosition()).GetAlignment());
                    }
                    inventorySystem.TriggerFallback(inventorySystem.GetCurrentInventory(), equippedItem);
                }
            }
        }

        /// <summary>
        /// Examines the selected item within the current inventory. It does nothing when no item is
        /// selected.
        /// </summary>
        protected void executeExamineItem(BaseInputController inputController)
        {
            CBDatabaseRef selectedItem = inventorySystem.GetSelectedItem();
            if (selectedItem != null)
            {
                inventorySystem.ExamineItem(inventorySystem.GetCurrentInventory(), selectedItem);
            }
        }

        /// <summary>
        /// Combines the equipped item with the selected one, only when both are present.
        /// </summary>
        protected void executeCombineItem(BaseInputController inputController)
        {
            CBDatabaseRef equippedItem = inventorySystem.GetEquippedItem();
            CBDatabaseRef selectedItem = inventorySystem.GetSelectedItem();
            if (equippedItem != null && selectedItem != null)
            {
                inventorySystem.CombineItems(inventorySystem.GetCurrentInventory(), equippedItem, selectedItem);
            }
        }

        /// <summary>
        /// Makes the selected item the equipped item. It does nothing when none is selected.
        /// </summary>
        protected void executeEquipItem(BaseInputController inputController)
        {
            CBDatabaseRef selectedItem = inventorySystem.GetSelectedItem();
            if (selectedItem != null)
            {
                inventorySystem.SetEquippedItem(selectedItem);
            }
        }

        /// <summary>
        /// Clears the equipped item without checking whether one is equipped.
        /// </summary>
        protected void executeUnequipItem(BaseInputController inputController)
        {
            inventorySystem.ClearEquippedItem();
        }

        /// <summary>
        /// The null check avoids invoking an event that has no subscribers.
        /// </summary>
        protected void skipTexts(BaseInputController inputController)
        {
            if (SkipTextInputEvent != null)
            {
                SkipTextInputEvent();
            }
        }

        protected void skipCutsenes(BaseInputController inputController)
        {
        }

        /// <summary>
        /// Raises ShowSnoopsEvent. In the state tables it is reached only in the ingame state.
        /// </summary>
        protected void showSnoops(BaseInputController inputController)
        {
            if (ShowSnoopsEvent != null)
            {
                ShowSnoopsEvent();
            }
        }

        /// <summary>
        /// Raises HideSnoopsEvent. It is paired with showSnoops, and likewise only in the ingame
        /// state.
        /// </summary>
        protected void hideSnoops(BaseInputController inputController)
        {
            if (HideSnoopsEvent != null)
            {
                HideSnoopsEvent();
            }
        }

        /// <summary>
        /// Raises ToggleSnoopsEvent. It is wired in the loading, ingame and ingame-menu states.
        /// </summary>
        protected void toggleSnoops(BaseInputController inputController)
        {
            if (ToggleSnoopsEvent != null)
            {
                ToggleSnoopsEvent();
            }
        }

        /// <summary>
        /// Called directly from Update rather than from a state table.
        /// </summary>
        protected void toggleBossScreen(BaseInputController inputController)
        {
            if (ToggleBossKeyEvent != null)
            {
                ToggleBossKeyEvent();
            }
        }

        /// <summary>
        /// Clears the pending action before raising the event, so a character still walking to a
        /// hotspot does not start its action after the menu opens. The walk itself is not stopped
        /// here.
        /// </summary>
        protected void toggleMenu(BaseInputController inputController)
        {
            clearCurrentAction();

            if (ToggleMenuEvent != null)
            {
                ToggleMenuEvent();
            }
        }

        /// <summary>
        /// Drops any pending hotspot action, then raises TogglePhoneEvent.
        /// </summary>
        protected void togglePhone(BaseInputController inputController)
        {
            clearCurrentAction();

            if (TogglePhoneEvent != null)
            {
                TogglePhoneEvent();
            }
        }

        /// <summary>
        /// Drops any pending hotspot action, then raises ToggleInventoryEvent.
        /// </summary>
        protected void toggleInventory(BaseInputController inputController)
        {
            clearCurrentAction();

            if (ToggleInventoryEvent != null)
            {
                ToggleInventoryEvent();
            }
        }

        /// <summary>
        /// Drops any pending hotspot action, then raises ToggleTimberEvent.
        /// </summary>
        protected void toggleTimber(BaseInputController inputController)
        {
            clearCurrentAction();

            if (ToggleTimberEvent != null)
            {
                ToggleTimberEvent();
            }
        }

        /// <summary>
        /// Drops any pending hotspot action, then raises ToggleUnterEvent.
        /// </summary>
        protected void toggleUnter(BaseInputController inputController)
        {
            clearCurrentAction();

            if (ToggleUnterEvent != null)
            {
                ToggleUnterEvent();
            }
        }

        /// <summary>
        /// Lets other code open or close the menu regardless of game state. The null controller is
        /// fine because toggleMenu never reads its argument.
        /// </summary>
        public void ToggleMenu()
        {
            toggleMenu(null);
        }

        /// <summary>
        /// There are three outcomes. An immediate ref makes the character face the hotspot and runs
        /// the action now. A non-immediate ref with the character away from the walk-to point sends
        /// it walking and stores the action for arrival. Otherwise the character is placed on the
        /// point and the action runs now. With no current character, a non-immediate ref also takes
        /// the last path.
        /// </summary>
        protected void startCurrentAction(HotspotComponent hotspot, HotspotActionRef actionRef)
        {
            // set target and start action if target is reached
            if (hotspot != null && actionRef != null)
            {
                if (actionRef.IsImmediate)
                {
                    if (currentCharacter != null)
                    {
                        currentCharacter.Stop();

                        Vector3 lookAt = hotspot.GetLookAtPosition();
                        currentCharacter.SetAlignment((lookAt - currentCharacter.GetPosition()).GetAlignment());
                    }

                    inputAction = new InputAction(hotspot, actionRef.LinkedAction);
                    executeCurrentAction();
                }
                else
                {
                    // The walking path applies only when a character exists and is not already on
                    // the walk-to point.
                    if (currentCharacter != null && currentCharacter.GetPosition() != hotspot.WalkToPoint.MapCoordinate.Pos)
                    {
                        // cancel current action
                        currentCharacter.Stop();

                        // set target and start action if target is reached
                        currentCharacter.SendToWaypoint(hotspot.WalkToPoint);
                        // The action is stored after SendToWaypoint. If sending raises
                        // DestinationChangedEvent, which clears inputAction, the new action still
                        // survives.
                        inputAction = new InputAction(hotspot, actionRef.LinkedAction);
                    }
                    else
                    {
                        // The character already stands on the walk-to point (or there is none), so
                        // it is placed on the waypoint directly and the action runs in this same
                        // call instead of waiting for an arrival event.
                        if (currentCharacter != null)
                        {
                            currentCharacter.Stop();
                            currentCharacter.SetToWaypoint(hotspot.WalkToPoint);
                        }

                        inputAction = new InputAction(hotspot, actionRef.LinkedAction);
                        executeCurrentAction();
                    }
                }
            }
        }

        /// <summary>
        /// Starts the pending action and then clears it, so each stored action runs at most once.
        /// With nothing pending, it only clears.
        /// </summary>
        protected void executeCurrentAction()
        {
            if (inputAction != null)
            {
                actionSystem.StartAction(inputAction.Action);
            }
            clearCurrentAction();
        }

        /// <summary>
        /// Dropping the reference is enough to cancel a pending action, because only
        /// executeCurrentAction starts it.
        /// </summary>
        protected void clearCurrentAction()
        {
            inputAction = null;
        }
        #endregion

        #region private methods
        private void onCutsceneStartEvent()
        {

        }

        private void onCutsceneEndedEvent()
        {

        }

        private void onHotspotSelectedEvent(HotspotComponent hotspot)
        {
            
        }

        private void onHotspotDeselectedEvent()
        {

        }

        private void onEquippedItemChangedEvent(CBDatabaseRef itemRef)
        {
            
        }

        private void onEquippedItemClearedEvent()
        {

        }

        private void onSelectedItemChangedEvent(CBDatabaseRef itemRef)
        {
            
        }

        private void onSelectedItemClearedEvent()
        {

        }

        /// <summary>
        /// When the character changes, the destination-event subscriptions move from the old
        /// component to the new one, so only the active character can start or cancel a pending
        /// action. The context is updated even when the character is unchanged.
        /// </summary>
        private void onCurrentCharacterChangedEvent(CBDatabaseRef characterRef, CharacterComponent character)
        {
            if (currentCharacter != character)
            {
                if (currentCharacter != null)
                {
                    currentCharacter.DestinationReachedEvent -= onCurrentCharacterReachedDestination;
                    currentCharacter.DestinationChangedEvent -= onCurrentCharacterChangedDestination;
                }

                currentCharacter = character;

                if (currentCharacter != null)
                {
                    currentCharacter.DestinationReachedEvent += onCurrentCharacterReachedDestination;
                    currentCharacter.DestinationChangedEvent += onCurrentCharacterChangedDestination;
                }
            }

            inputContext.ActiveCharacter = currentCharacter;
        }

        /// <summary>
        /// Any new destination discards the pending action. For example, a player who clicks
        /// elsewhere while walking to a hotspot cancels that hotspot's action.
        /// </summary>
        private void onCurrentCharacterChangedDestination()
        {
            clearCurrentAction();
        }

        /// <summary>
        /// Arrival at the destination runs the stored hotspot action, if any.
        /// </summary>
        private void onCurrentCharacterReachedDestination()
        {
            executeCurrentAction();
            clearCurrentAction();
        }

        /// <summary>
        /// Picks the first camera of the list as active, or null when the list is null or empty,
        /// and mirrors the choice into the context.
        /// </summary>
        private void onMainCameraChangedEvent(CameraComponentList cameraList)
        {
            ACameraComponent camera = null;
            if (cameraList != null && cameraList.Count >= 1)
            {
                camera = cameraList[0];
            }

            if (currentCamera != camera)
            {
                currentCamera = camera;
            }

            inputContext.ActiveCamera = currentCamera;
        }

        /// <summary>
        /// Raises InputDeviceChangedEvent with the new device, guarded against having no
        /// subscribers.
        /// </summary>
        private void throwActiveInputDeviceChangedEvent(InputDevice inputDevice)
        {
            if (InputDeviceChangedEvent != null)
            {
                InputDeviceChangedEvent(inputDevice);
            }
        }
        #endregion
    }
}
