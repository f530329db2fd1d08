/*
 * Drives an on-screen phone (or notebook) overlay that game systems control through events. Awake
 * fills static references to the shared systems, and OnEnable subscribes to their cutscene,
 * dialogue, inventory, visibility, app-enable, notification and input-device events. Those
 * handlers update a few runtime flags and then call updateActiveState, which fades the whole
 * canvas, or updateNotifications, which recounts the badge numbers. The hosting interface layer
 * calls SetVisibilityState to slide the phone between its standby and active poses. App button
 * clicks and pointer-area events are raised outward as PhoneAppToggledEvent and the area events.
 */
using System;using System.Collections;using System.Collections.Generic;using ZalveTec.Actions;using ZalveTec.Databases;using ZalveTec.InputModule;using ZalveTec.Systems;using ZalveTec.Utils;
using UnityEngine;using UnityEngine.EventSystems;using UnityEngine.UI;

namespace ZalveTec.Larry {
    public class PiPhoneView
        : AInterfaceView
        , CBComponent<ActionSystem>
        , CBComponent<PiSystem>
        , CBComponent<PiPhoneSystem>
        , CBComponent<DialogueSystem>
        , CBComponent<InventorySystem>
        , CBComponent<UnterSystem>
        , CBComponent<TimberSystem>
        , CBComponent<InstacrapSystem>
        , CBComponent<PrunePalSystem>
        , CBComponent<NotificationsSystem>
        , CBComponent<InputSystem>
        , CBComponent<AudioSystem>
        , ICBAreaEventHandler
    {

        /// <summary>
        /// Raised with the app a button represents; listeners decide what opening or closing that
        /// app means.
        /// </summary>
        public delegate void InterfaceDelegate(InterfaceEnum interfaceID);
        public event InterfaceDelegate PhoneAppToggledEvent;

        public delegate void EmptyDelegate();
        /// <summary>
        /// Raised from the area-event callbacks below, so listeners can react to the pointer
        /// entering or leaving the phone.
        /// </summary>
        public event EmptyDelegate PhoneAreaEnteredEvent;
        public event EmptyDelegate PhoneAreaExitedEvent;

        [SerializeField]
        [Header("References")]
        private RectTransform phoneTransform;
        [Space]
        [SerializeField]
        private RectTransform notificationTransform;
        [SerializeField]
        private CanvasGroup notificationGroup;
        [Space]
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private CanvasGroup displayGroup;
        [Space]
        [SerializeField]
        private RectTransform activeBackgroundTransform;
        [SerializeField]
        private CanvasGroup activeBackgroundGroup;
        [Space]
        [SerializeField]
        private GameObject defaultBackgroundGameObject;
        [SerializeField]
        private GameObject otherBackgroundGameObject;

        /// <summary>
        /// Only the anchoredPosition of each of these is read, as the start and end points of the
        /// phone's slide.
        /// </summary>
        [SerializeField]
        [Header("Config")]
        private RectTransform standbyPosition;
        [SerializeField]
        private RectTransform activePosition;
        [Space]
        [SerializeField]
        private float activateDuration;
        [SerializeField]
        private float deactivateDuration;
        [Space]
        [SerializeField]
        private float showDuration;
        [SerializeField]
        private float hideDuration;

        [SerializeField]
        [Header("Audio")]
        private AudioClip showNotebookAudio;
        [SerializeField]
        private AudioClip hideNotebookAudio;
        [SerializeField]
        private AudioClip showPhoneAudio;
        [SerializeField]
        private AudioClip hidePhoneAudio;

        [SerializeField]
        [Header("Notification References")]
        private PiPhoneNotificationDisplay systemNotificationDisplay;
        [Space]
        [SerializeField]
        private PiPhoneNotificationDisplay unterNotificationDisplay;
        [SerializeField]
        private PiPhoneNotificationDisplay inventoryNotificationDisplay;
        [SerializeField]
        private PiPhoneNotificationDisplay timberNotificationDisplay;
        [SerializeField]
        private PiPhoneNotificationDisplay instacrapNotificationDisplay;

        [SerializeField]
        [Header("App Buttons")]
        private Image homeAppImage;
        [SerializeField]
        private Image inventoryAppImage;
        [Space]
        [SerializeField]
        private Button homeAppButton;
        [SerializeField]
        private Button inventoryAppButton;
        [SerializeField]
        private Button unterAppButton;
        [SerializeField]
        private Button timberAppButton;
        [SerializeField]
        private Button instacrapAppButton;
        [Space]
        [SerializeField]
        private GameObject prunepalAppGameObject;

        [SerializeField]
        [Header("Scribble Sprites")]
        private Sprite homeScribbleSprite;
        [SerializeField]
        private Sprite inventoryScribbleSprite;

        /// <summary>
        /// Filled in Start from the notifications system and then kept in step by the push and
        /// clear handlers; every badge count is computed from it.
        /// </summary>
        [SerializeField]
        [Header("RunTime Data")]
        private List<BaseNotificationData> notifications;
        /// <summary>
        /// Both flags block the canvas fade-in and canvas interaction; see getActiveState and
        /// updateActiveState.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private bool cutsceneRunning;
        [SerializeField]
        [ReadOnly]
        private bool dialogueRunning;
        /// <summary>
        /// Holds Enable while the pi is shown and Disable while it is hidden, as set by
        /// onPiVisibilityStateChangedEvent.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private EnableStateEnum piState;
        /// <summary>
        /// Chosen by onPiEnabledStateChangedEvent between the notebook and phone clips, and played
        /// by SetVisibilityState.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private AudioClip showAudioClip;
        [SerializeField]
        [ReadOnly]
        private AudioClip hideAudioClip;




        /// <summary>
        /// Static, so every instance of this view shares one set of system references; a
        /// RegisterSystem call or the first Awake fills them.
        /// </summary>
        private static ActionSystem actionSystem;
        private static PiSystem piSystem;
        private static PiPhoneSystem piPhoneSystem;
        private static DialogueSystem dialogueSystem;
        private static InventorySystem inventorySystem;
        private static UnterSystem unterSystem;
        private static TimberSystem timberSystem;
        private static InstacrapSystem instacrapSystem;
        private static PrunePalSystem prunepalSystem;
        private static NotificationsSystem notificationsSystem;
        private static InputSystem inputSystem;
        private static AudioSystem audioSystem;

        /// <summary>
        /// Kept so updateActiveState can stop a canvas fade that is still running before it starts
        /// the next one.
        /// </summary>
        private Coroutine activeStateCoroutine;


        /// <summary>
        /// Decides whether the whole canvas fades in or out. A shown pi always gives Enable. A
        /// hidden pi gives Enable unless a cutscene or dialogue is running. For example, piState
        /// Disable with dialogueRunning true gives Disable, and piState Disable with both flags
        /// false gives Enable.
        /// </summary>
        private EnableStateEnum getActiveState() {
            EnableStateEnum state = piState;
            if (state == EnableStateEnum.Disable) {
                state = cutsceneRunning || dialogueRunning ? EnableStateEnum.Disable : EnableStateEnum.Enable;
            }
            return state;
        }

        /// <summary>
        /// These overloads satisfy each CBComponent interface and let an outside caller inject a
        /// system before Awake looks one up.
        /// </summary>
        public void RegisterSystem(ActionSystem System) {
            actionSystem = System;
        }
        public void RegisterSystem(PiSystem System) {
            piSystem = System;
        }
        public void RegisterSystem(PiPhoneSystem System) {
            piPhoneSystem = System;
        }
        public void RegisterSystem(DialogueSystem System) {
            dialogueSystem = System;
        }
        public void RegisterSystem(InventorySystem System) {
            inventorySystem = System;
        }
        public void RegisterSystem(UnterSystem System) {
            unterSystem = System;
        }
        public void RegisterSystem(TimberSystem System) {
            timberSystem = System;
        }
        public void RegisterSystem(InstacrapSystem System) {
            instacrapSystem = System;
        }
        public void RegisterSystem(PrunePalSystem System) {
            prunepalSystem = System;
        }
        public void RegisterSystem(NotificationsSystem System) {
            notificationsSystem = System;
        }
        public void RegisterSystem(InputSystem System) {
            inputSystem = System;
        }
        public void RegisterSystem(AudioSystem System) {
            audioSystem = System;
        }

        /// <summary>
        /// Looks up only the systems still null, so systems that were injected or set by an earlier
        /// instance are not looked up again. OnEnable needs all of them to be set.
        /// </summary>
        private void Awake() {
            if (actionSystem == null) RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            if (piSystem == null) RegisterSystem(SystemManager.GetSystem<PiSystem>());
            if (piPhoneSystem == null) RegisterSystem(SystemManager.GetSystem<PiPhoneSystem>());
            if (dialogueSystem == null) RegisterSystem(SystemManager.GetSystem<DialogueSystem>());
            if (inventorySystem == null) RegisterSystem(SystemManager.GetSystem<InventorySystem>());
            if (unterSystem == null) RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            if (timberSystem == null) RegisterSystem(SystemManager.GetSystem<TimberSystem>());
            if (instacrapSystem == null) RegisterSystem(SystemManager.GetSystem<InstacrapSystem>());
            if (prunepalSystem == null) RegisterSystem(SystemManager.GetSystem<PrunePalSystem>());
            if (notificationsSystem == null) RegisterSystem(SystemManager.GetSystem<NotificationsSystem>());
            if (inputSystem == null) RegisterSystem(SystemManager.GetSystem<InputSystem>());
            if (audioSystem == null) RegisterSystem(SystemManager.GetSystem<AudioSystem>());
        }

        /// <summary>
        /// Steps the zero-duration hide and deactivate enumerators in a plain loop, without a
        /// coroutine, so the hidden standby pose is applied inside Start before anything else runs.
        /// </summary>
        private void Start() {
            IEnumerator initOperation = TweenOperations.runParallelOperations(
                hideInterface(0f),
                deactivateInterface(0f));
            while (initOperation.MoveNext()) { }
            
            // The enabled state goes first because it picks the backgrounds, sprites and audio
            // clips. The visibility call then sets piState and starts the first canvas fade.
            onPiEnabledStateChangedEvent(piSystem.GetEnabledState());
            onPiVisibilityStateChangedEvent(piSystem.GetPiVisibilityState());

            notifications = notificationsSystem.GetNotifications();
            updateNotifications();

            // Starts without input focus, so updateInteractableState and updateSelectedGameObject
            // treat the phone as unfocused until focus is given.
            SetInputFocus(false);
        }


        /// <summary>
        /// Each subscription here has a matching removal in OnDisable and OnDestroy. Removing a
        /// handler that is not attached does nothing in C#, so running both on teardown does no
        /// harm.
        /// </summary>
        private void OnEnable() {
            actionSystem.CutsceneStartedEvent += onCutsceneStartedEvent;
            actionSystem.CutsceneEndedEvent += onCutsceneEndedEvent;
            dialogueSystem.StartDialogueEvent += onStartDialogueEvent;
            dialogueSystem.EndDialogueEvent += onEndDialogueEvent;
            inventorySystem.InventoryChangedEvent += onInventoryChangedEvent;
            piSystem.PiEnabledStateChangedEvent += onPiEnabledStateChangedEvent;
            piSystem.PiVisibilityStateChangedEvent += onPiVisibilityStateChangedEvent;
            unterSystem.UnterEnabledStateChangedEvent += onUnterEnabledStateChangedEvent;
            timberSystem.TimberEnabledStateChangedEvent += onTimberEnabledStateChangedEvent;
            instacrapSystem.InstacrapEnabledStateChangedEvent += onInstacrapEnabledStateChangedEvent;
            prunepalSystem.PrunePalEnabledEvent += onPrunePalEnabledEvent;
            notificationsSystem.NotificationPushEvent += onNotificationPushEvent;
            notificationsSystem.NotificationClearEvent += onNotificationClearEvent;
            inputSystem.InputDeviceChangedEvent += onInputDeviceChangedEvent;

            homeAppButton.onClick.AddListener(onHomeAppButtonSubmit);
            unterAppButton.onClick.AddListener(onUnterAppButtonSubmit);
            inventoryAppButton.onClick.AddListener(onInventoryAppButtonSubmit);
            timberAppButton.onClick.AddListener(onTimberAppButtonSubmit);
            instacrapAppButton.onClick.AddListener(onInstacrapAppButtonSubmit);
        }
        private void OnDisable() {
            actionSystem.CutsceneStartedEvent -= onCutsceneStartedEvent;
            actionSystem.CutsceneEndedEvent -= onCutsceneEndedEvent;
            dialogueSystem.StartDialogueEvent -= onStartDialogueEvent;
            dialogueSystem.EndDialogueEvent -= onEndDialogueEvent;
            inventorySystem.InventoryChangedEvent -= onInventoryChangedEvent;
            piSystem.PiEnabledStateChangedEvent -= onPiEnabledStateChangedEvent;
            piSystem.PiVisibilityStateChangedEvent -= onPiVisibilityStateChangedEvent;
            unterSystem.UnterEnabledStateChangedEvent -= onUnterEnabledStateChangedEvent;
            timberSystem.TimberEnabledStateChangedEvent -= onTimberEnabledStateChangedEvent;
            instacrapSystem.InstacrapEnabledStateChangedEvent -= onInstacrapEnabledStateChangedEvent;
            prunepalSystem.PrunePalEnabledEvent -= onPrunePalEnabledEvent;
            notificationsSystem.NotificationPushEvent -= onNotificationPushEvent;
            notificationsSystem.NotificationClearEvent -= onNotificationClearEvent;
            inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;

            homeAppButton.onClick.RemoveListener(onHomeAppButtonSubmit);
            unterAppButton.onClick.RemoveListener(onUnterAppButtonSubmit);
            inventoryAppButton.onClick.RemoveListener(onInventoryAppButtonSubmit);
            timberAppButton.onClick.RemoveListener(onTimberAppButtonSubmit);
            instacrapAppButton.onClick.RemoveListener(onInstacrapAppButtonSubmit);
        }
        private void OnDestroy() {
            actionSystem.CutsceneStartedEvent -= onCutsceneStartedEvent;
            actionSystem.CutsceneEndedEvent -= onCutsceneEndedEvent;
            dialogueSystem.StartDialogueEvent -= onStartDialogueEvent;
            dialogueSystem.EndDialogueEvent -= onEndDialogueEvent;
            inventorySystem.InventoryChangedEvent -= onInventoryChangedEvent;
            piSystem.PiEnabledStateChangedEvent -= onPiEnabledStateChangedEvent;
            piSystem.PiVisibilityStateChangedEvent -= onPiVisibilityStateChangedEvent;
            unterSystem.UnterEnabledStateChangedEvent -= onUnterEnabledStateChangedEvent;
            timberSystem.TimberEnabledStateChangedEvent -= onTimberEnabledStateChangedEvent;
            instacrapSystem.InstacrapEnabledStateChangedEvent -= onInstacrapEnabledStateChangedEvent;
            prunepalSystem.PrunePalEnabledEvent -= onPrunePalEnabledEvent;
            notificationsSystem.NotificationPushEvent -= onNotificationPushEvent;
            notificationsSystem.NotificationClearEvent -= onNotificationClearEvent;
            inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;

            homeAppButton.onClick.RemoveListener(onHomeAppButtonSubmit);
            unterAppButton.onClick.RemoveListener(onUnterAppButtonSubmit);
            inventoryAppButton.onClick.RemoveListener(onInventoryAppButtonSubmit);
            timberAppButton.onClick.RemoveListener(onTimberAppButtonSubmit);
            instacrapAppButton.onClick.RemoveListener(onInstacrapAppButtonSubmit);
        }




        /// <summary>
        /// With a pointer device active the display is interactable even without focus. Without
        /// one, it needs focus. In both cases inputDisabled turns interaction off.
        /// </summary>
        protected override void updateInteractableState() {
            displayGroup.interactable = (InputSystem.IsPointerActive || inputFocus) && !inputDisabled;
        }

        /// <summary>
        /// Gives controller and keyboard navigation a starting point by selecting the inventory app
        /// button, but only when no pointer is active and the view has focus.
        /// </summary>
        protected override void updateSelectedGameObject() {
            if (!InputSystem.IsPointerActive && inputFocus) EventSystem.current.SetSelectedGameObject(inventoryAppButton.gameObject);
        }


        /// <summary>
        /// Plays the matching sound as soon as this is called and returns the tween for the caller
        /// to run. Any other value plays nothing and returns null, so callers must handle a null
        /// enumerator.
        /// </summary>
        public override IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState) {            
            switch (visibilityState) {
                case VisibilityStateEnum.Show:
                    audioSystem.PlaySFX(showAudioClip);
                    return activateInterface(activateDuration);
                case VisibilityStateEnum.Hide:
                    audioSystem.PlaySFX(hideAudioClip);
                    return deactivateInterface(deactivateDuration);
            }
            return null;
        }



        /// <summary>
        /// All six tweens run side by side over one duration. The notification badge fades and
        /// shrinks to zero while the phone slides up with an ease-out. The background goes from 0.6
        /// to full alpha and grows to 1.05 scale, and the app display fades in.
        /// </summary>
        private IEnumerator activateInterface(float duration) {
            return TweenOperations.runParallelOperations(
                TweenOperations.fadeCanvasGroup(notificationGroup, 1f, 0f, duration),
                TweenOperations.scale(notificationTransform, Vector3.one, Vector3.zero, duration),
                TweenOperations.translateAnchoredPosition(phoneTransform, standbyPosition.anchoredPosition, activePosition.anchoredPosition, duration, Easing.Type.EaseOutQuart),
                TweenOperations.fadeCanvasGroup(activeBackgroundGroup, 0.6f, 1f, duration),
                TweenOperations.scale(activeBackgroundTransform, Vector3.one * 1f, Vector3.one * 1.05f, duration),
                TweenOperations.fadeCanvasGroup(displayGroup, 0f, 1f, duration));
        }
        /// <summary>
        /// Mirrors activateInterface with every start and end value swapped and an ease-in curve,
        /// so a full show followed by a full hide ends in the same standby pose.
        /// </summary>
        private IEnumerator deactivateInterface(float duration) {
            return TweenOperations.runParallelOperations(
                TweenOperations.fadeCanvasGroup(notificationGroup, 0f, 1f, duration),
                TweenOperations.scale(notificationTransform, Vector3.zero, Vector3.one, duration),
                TweenOperations.translateAnchoredPosition(phoneTransform, activePosition.anchoredPosition, standbyPosition.anchoredPosition, duration, Easing.Type.EaseInQuart),
                TweenOperations.fadeCanvasGroup(activeBackgroundGroup, 1f, 0.6f, duration),
                TweenOperations.scale(activeBackgroundTransform, Vector3.one * 1.05f, Vector3.one * 1f, duration),
                TweenOperations.fadeCanvasGroup(displayGroup, 1f, 0f, duration));
        }

        /// <summary>
        /// These fade only the outer canvasGroup, not the slide, so they control whether the phone
        /// is seen at all, apart from its standby or active pose.
        /// </summary>
        private IEnumerator showInterface(float duration) {
            return TweenOperations.fadeCanvasGroup(canvasGroup, 0f, 1f, duration);
        }
        private IEnumerator hideInterface(float duration) {
            return TweenOperations.fadeCanvasGroup(canvasGroup, 1f, 0f, duration);
        }



        /// <summary>
        /// Recounts every badge from the notifications list. The system badge is the sum of the
        /// inventory, Unter and Timber counts, and Instacrap is always set to 0 and left out of
        /// that sum. For example, 2 current-inventory items, 1 Unter unlock and 3 Timber matches
        /// show 2, 1, 3, 0 and a system badge of 6.
        /// </summary>
        private void updateNotifications() {
            var inventoryRef = inventorySystem.GetCurrentInventory();
            // Only inventory notifications for the current inventory are counted, none before there
            // is one. The KeyId match drops entries that belong to other inventories, so their
            // count changes when onInventoryChangedEvent fires.
            var inventoryNotifications = notifications
                .FindAll(d => d.SenderApp == NotificationsAppEnum.Inventory && d is InventoryItemNotificationData)
                .ConvertAll(t => t as InventoryItemNotificationData)
                .FindAll(d => inventoryRef != null && d.Inventory.KeyId == inventoryRef.KeyId);
            inventoryNotificationDisplay.UpdateCounter(inventoryNotifications.Count);

            // An entry needs both the matching SenderApp and the matching data type to be counted;
            // an Unter entry of any other data type is skipped.
            var unterNotifications = notifications.FindAll(d => d.SenderApp == NotificationsAppEnum.Unter && d is UnterLocationUnlockedNotificationData).ConvertAll(t => t as UnterLocationUnlockedNotificationData);
            unterNotificationDisplay.UpdateCounter(unterNotifications.Count);
            
            var timberNotifications = notifications
                .FindAll(d => d.SenderApp == NotificationsAppEnum.Timber && d is TimberProfileMatchedNotificationData)
                .ConvertAll(t => t as TimberProfileMatchedNotificationData);
            timberNotificationDisplay.UpdateCounter(timberNotifications.Count);

            instacrapNotificationDisplay.UpdateCounter(0);

            systemNotificationDisplay.UpdateCounter(inventoryNotifications.Count + unterNotifications.Count + timberNotifications.Count);
        }

        /// <summary>
        /// Stops any running fade first, so two fades cannot write to canvasGroup alpha at once.
        /// The new fade then starts from the fixed start value in showInterface or hideInterface.
        /// </summary>
        private void updateActiveState() {
            if (activeStateCoroutine != null){
                StopCoroutine(activeStateCoroutine);
                activeStateCoroutine = null;
            }
            switch (getActiveState()) {
                case EnableStateEnum.Enable:
                    activeStateCoroutine = StartCoroutine(showInterface(showDuration));
                    break;
                case EnableStateEnum.Disable:
                    activeStateCoroutine = StartCoroutine(hideInterface(hideDuration));
                    break;
            }
            // Interaction depends only on the cutscene and dialogue flags, not on piState, so a
            // hidden pi can still block raycasts and take clicks once both flags are false.
            canvasGroup.interactable = canvasGroup.blocksRaycasts = (!cutsceneRunning && !dialogueRunning);
        }




        /// <summary>
        /// Reads the flag back from the action system instead of setting true or false here, so the
        /// start and end handlers both report the system's own view of the cutscene.
        /// </summary>
        private void onCutsceneStartedEvent() {
            cutsceneRunning = actionSystem.IsCutsceneRunning();
            updateActiveState();
        }
        private void onCutsceneEndedEvent() {
            cutsceneRunning = actionSystem.IsCutsceneRunning();
            updateActiveState();
        }

        /// <summary>
        /// The dialogue context is not used; only the fact that a dialogue started matters here.
        /// </summary>
        private void onStartDialogueEvent(DialogueContext context) {
            dialogueRunning = true;
            updateActiveState();
        }
        private void onEndDialogueEvent() {
            dialogueRunning = false;
            updateActiveState();
        }

        /// <summary>
        /// The changed inventory reference is ignored. updateNotifications asks the inventory
        /// system for the current inventory itself, which changes the inventory badge count.
        /// </summary>
        private void onInventoryChangedEvent(CBDatabaseRef inventoryRef) {
            updateNotifications();
        }

        /// <summary>
        /// Maps Show to Enable and every other value to Disable before recomputing the canvas fade.
        /// </summary>
        private void onPiVisibilityStateChangedEvent(VisibilityStateEnum state) {
            piState = state == VisibilityStateEnum.Show ? EnableStateEnum.Enable : EnableStateEnum.Disable;
            updateActiveState();
        }
        /// <summary>
        /// Disable switches the view to its notebook look: the other background, the scribble
        /// sprites and the notebook sounds. Enable restores the default background, phone sounds,
        /// and each Image's own sprite, because a null overrideSprite falls back to the assigned
        /// sprite. It also refreshes the app buttons from each system's current state.
        /// </summary>
        private void onPiEnabledStateChangedEvent(EnableStateEnum state) {
            defaultBackgroundGameObject.SetActive(state == EnableStateEnum.Enable);
            otherBackgroundGameObject.SetActive(state == EnableStateEnum.Disable);
            homeAppImage.overrideSprite = state == EnableStateEnum.Disable ? homeScribbleSprite : null;
            inventoryAppImage.overrideSprite = state == EnableStateEnum.Disable ? inventoryScribbleSprite : null;

            showAudioClip = state == EnableStateEnum.Disable ? showNotebookAudio : showPhoneAudio;
            hideAudioClip = state == EnableStateEnum.Disable ? hideNotebookAudio : hidePhoneAudio;

            unterAppButton.gameObject.SetActive(unterSystem.GetEnabledState());
            timberAppButton.gameObject.SetActive(timberSystem.GetEnabledState());
            instacrapAppButton.gameObject.SetActive(instacrapSystem.GetEnabledState());

            // The PrunePal object is optional, so it is only toggled when one is assigned.
            if(prunepalAppGameObject != null)
                prunepalAppGameObject.gameObject.SetActive(prunepalSystem.GetEnabledState());
        }

        /// <summary>
        /// These handlers show or hide one app button each time its system's enabled state changes,
        /// and only Enable shows the button.
        /// </summary>
        private void onUnterEnabledStateChangedEvent(EnableStateEnum state) {
            unterAppButton.gameObject.SetActive(state == EnableStateEnum.Enable);
        }
        private void onTimberEnabledStateChangedEvent(EnableStateEnum state) {
            timberAppButton.gameObject.SetActive(state == EnableStateEnum.Enable);
        }
        private void onInstacrapEnabledStateChangedEvent(EnableStateEnum state) {
            instacrapAppButton.gameObject.SetActive(state == EnableStateEnum.Enable);
        }
        private void onPrunePalEnabledEvent(EnableStateEnum state)
        {
            if (prunepalAppGameObject != null)
                prunepalAppGameObject.gameObject.SetActive(state == EnableStateEnum.Enable);
        }

        /// <summary>
        /// The Contains checks keep the list free of duplicates, and they skip the recount when a
        /// push or clear changes nothing.
        /// </summary>
        private void onNotificationPushEvent(BaseNotificationData notificationData) {
            if (!notifications.Contains(notificationData)) {
                notifications.Add(notificationData);
                updateNotifications();
            }
        }
        private void onNotificationClearEvent(BaseNotificationData notificationData) {
            if (notifications.Contains(notificationData)) {
                notifications.Remove(notificationData);
                updateNotifications();
            }
        }

        /// <summary>
        /// Switching between pointer and controller changes both the interactable rule and whether
        /// a button should be selected, so both are reapplied.
        /// </summary>
        private void onInputDeviceChangedEvent(global::InControl.InputDevice inputDevice) {
            updateInteractableState();
            updateSelectedGameObject();}


        /// <summary>
        /// Unlike the other app buttons, Home also toggles the menu through the input system after
        /// the event is raised.
        /// </summary>
        private void onHomeAppButtonSubmit() {
            PhoneAppToggledEvent?.Invoke(InterfaceEnum.Home);
            inputSystem.ToggleMenu();
        }
        private void onUnterAppButtonSubmit() {
            PhoneAppToggledEvent?.Invoke(InterfaceEnum.Unter);
        }
        private void onInventoryAppButtonSubmit() {
            PhoneAppToggledEvent?.Invoke(InterfaceEnum.Inventory);
        }
        private void onTimberAppButtonSubmit() {
            PhoneAppToggledEvent?.Invoke(InterfaceEnum.Timber);
        }
        private void onInstacrapAppButtonSubmit() {
            PhoneAppToggledEvent?.Invoke(InterfaceEnum.Instacrap);
        }


        /// <summary>
        /// Pointer-area callbacks from ICBAreaEventHandler. The event data is dropped, and
        /// listeners only learn that the pointer entered or left.
        /// </summary>
        public void OnEnteredArea(BaseEventData eventData) {
            PhoneAreaEnteredEvent?.Invoke();
        }
        public void OnExitArea(BaseEventData eventData) {
            PhoneAreaExitedEvent?.Invoke();
        }
    }
}
