/*
 * Shows the current inventory as a set of item buttons, kept in step with the InventorySystem and
 * NotificationsSystem through events, and slides and fades the panel in and out with tweens. Two
 * dictionaries link item keys to buttons and button instance IDs back to item references, so
 * inventory events and UI selection events can each find their counterpart. Awake must run first:
 * it resolves the static systems and the item database and creates the dictionaries that Start,
 * OnEnable and every handler rely on. Start builds buttons for the current inventory and puts the
 * panel in its hidden state. Selecting a button passes the selection to the InventorySystem and
 * clears that item's notifications.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using ZalveTec.Utils;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    public class InventoryView : AInterfaceView, CBComponent<PiPhoneSystem>, CBComponent<InventorySystem>, CBComponent<NotificationsSystem>, CBComponent<InputSystem>, IInventoryEventHandler, InputModule.ICBAreaEventHandler
    {
        public delegate void EmptyDelegate();

        // ++++++++++++باثق++++++++++++ REFERENCES ++++++++++++بإط++++++++++++ \\
        
        [Header("References")]
        [SerializeField]
        private InventoryItemButton itemButtonPrefab = null;
        [SerializeField]
        private Transform itemButtonParent = null;

        [Space]

        [SerializeField]
        private RectTransform appTransform = null;
        [SerializeField]
        private CanvasGroup appGroup = null;

        [Header("Config")]

        [SerializeField]
        private RectTransform standbyPosition = null;
        [SerializeField]
        private RectTransform activePosition = null;

        [Space]

        [SerializeField]
        private float activateDuration = 0.0f;
        [SerializeField]
        private float deactivateDuration = 0.0f;

        [Space]

        [SerializeField]
        private Sprite itemEquippedBackground = null;

        /// <summary>
        /// ignoreAreaEvents is set while the panel is hidden or hiding, so pointer area events
        /// raise neither AreaEnteredEvent nor AreaExitedEvent; the show and hide sequences toggle
        /// it.
        /// </summary>
        [Header("RunTime Data")]

        [ReadOnly]
        [SerializeField]
        private bool ignoreAreaEvents = false;

        /// <summary>
        /// Key of the inventory currently shown, set when the inventory changes. It stays null
        /// until an inventory is set, and the notification handlers check for that null.
        /// </summary>
        private CBDatabaseRef inventoryRef;
        /// <summary>
        /// Item last reported as selected, kept so the clear event knows which button to deselect.
        /// </summary>
        private CBDatabaseRef selectedItemRef;

        /// <summary>
        /// Buttons by item key, at most one per item, because createItemButton reuses an existing
        /// entry.
        /// </summary>
        private Dictionary<string, InventoryItemButton> itemButtons;
        /// <summary>
        /// Item references by the instance ID of each button's game object; used to turn a UI
        /// selection back into an item.
        /// </summary>
        private Dictionary<int, CBDatabaseRef> itemRefs;

        // ++++++++++++باثق++++++++++++ EVENTS ++++++++++++بإط++++++++++++ \\

        public event EmptyDelegate AreaEnteredEvent;
        public event EmptyDelegate AreaExitedEvent;
        
        // ++++++++++++باثق++++++++++++ SYSTEMS ++++++++++++بإط++++++++++++ \\

        private static ItemDatabase itemDB;

        /// <summary>
        /// Static, so all views share them; Awake fills in any that are still null.
        /// </summary>
        private static PiPhoneSystem piPhoneSystem;
        private static InventorySystem inventorySystem;
        private static NotificationsSystem notificationsSystem;
        private static InputSystem inputSystem;

        /**///Register system

        public void RegisterSystem(PiPhoneSystem System)
        {
            piPhoneSystem = System;
        }
        public void RegisterSystem(InventorySystem System)
        {
            inventorySystem = System;
        }
        public void RegisterSystem(NotificationsSystem System)
        {
            notificationsSystem = System;
        }
        public void RegisterSystem(InputSystem System)
        {
            inputSystem = System;
        }

        // ++++++++++++باثق++++++++++++ CODE ++++++++++++بإط++++++++++++ \\

        private void Awake()
        {
            if (piPhoneSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PiPhoneSystem>());
            }

            if (inventorySystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InventorySystem>());
            }

            if (notificationsSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<NotificationsSystem>());
            }

            if (inputSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InputSystem>());
            }

            if (itemDB == null)
            {
                itemDB = CBDatabaseManager.GetDatabase<ItemDatabase>();
            }

            // Handlers subscribed in OnEnable, which Unity calls after Awake, use these
            // dictionaries.
            itemButtons = new Dictionary<string, InventoryItemButton>();
            itemRefs = new Dictionary<int, CBDatabaseRef>();
        }

        private void Start()
        {
            // Builds buttons for whatever inventory is current at start; if there is none, only
            // the clearing step runs.
            onInventoryChangedEvent(inventorySystem.GetCurrentInventory());

            SetInputFocus(false);

            // Draining the hide sequence here, with zero duration, applies it to completion in
            // this call instead of animating it. The panel starts at the standby position,
            // transparent, with area events ignored.
            IEnumerator Operation = hideInterface(0.0f);

            while (Operation.MoveNext());
        }

        private void OnEnable()
        {
            // These subscriptions mirror the removals in OnDisable, so a disabled view does not
            // react to inventory, notification or input changes.
            inventorySystem.ItemAddedEvent += onItemAddedEvent;
            inventorySystem.ItemRemovedEvent += onItemRemovedEvent;

            inventorySystem.EquippedItemChangedEvent += onEquippedItemChangedEvent;
            inventorySystem.EquippedItemClearedEvent += onEquippedItemClearedEvent;

            inventorySystem.SelectedItemChangedEvent += onItemSelectedEvent;
            inventorySystem.SelectedItemClearedEvent += onItemClearedEvent;

            inventorySystem.InventoryChangedEvent += onInventoryChangedEvent;

            notificationsSystem.NotificationPushEvent += onNotificationPushEvent;
            notificationsSystem.NotificationClearEvent += onNotificationClearEvent;

            inputSystem.InputDeviceChangedEvent += onInputDeviceChangedEvent;
        }

        private void OnDisable()
        {
            inventorySystem.ItemAddedEvent -= onItemAddedEvent;
            inventorySystem.ItemRemovedEvent -= onItemRemovedEvent;

            inventorySystem.EquippedItemChangedEvent -= onEquippedItemChangedEvent;
            inventorySystem.EquippedItemClearedEvent -= onEquippedItemClearedEvent;

            inventorySystem.SelectedItemChangedEvent -= onItemSelectedEvent;
            inventorySystem.SelectedItemClearedEvent -= onItemClearedEvent;

            inventorySystem.InventoryChangedEvent -= onInventoryChangedEvent;

            notificationsSystem.NotificationPushEvent -= onNotificationPushEvent;
            notificationsSystem.NotificationClearEvent -= onNotificationClearEvent;

            inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;
        }

        private void OnDestroy()
        {
            // Removing a handler that is not subscribed leaves the event unchanged, so repeating
            // OnDisable's removals here has no further effect.
            inventorySystem.ItemAddedEvent -= onItemAddedEvent;
            inventorySystem.ItemRemovedEvent -= onItemRemovedEvent;

            inventorySystem.EquippedItemChangedEvent -= onEquippedItemChangedEvent;
            inventorySystem.EquippedItemClearedEvent -= onEquippedItemClearedEvent;

            inventorySystem.SelectedItemChangedEvent -= onItemSelectedEvent;
            inventorySystem.SelectedItemClearedEvent -= onItemClearedEvent;

            inventorySystem.InventoryChangedEvent -= onInventoryChangedEvent;

            notificationsSystem.NotificationPushEvent -= onNotificationPushEvent;
            notificationsSystem.NotificationClearEvent -= onNotificationClearEvent;

            inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;
        }
        
        // 哈拉梅拉 ~ Abstract Interface Methods

        protected override void updateInteractableState()
        {
            // The group is interactable when a pointer is in use or the view has focus, and never
            // while input is disabled.
            appGroup.interactable = (InputSystem.IsPointerActive || inputFocus) && !inputDisabled;
        }

        protected override void updateSelectedGameObject()
        {
            // Applies only to non-pointer navigation with focus. It picks the equipped item's
            // button, otherwise the first button under the parent, otherwise selects nothing.
            if (!InputSystem.IsPointerActive && inputFocus)
            {
                InventoryItemButton selectButton = null;

                CBDatabaseRef equippedItemRef = inventorySystem.GetEquippedItem();

                if (equippedItemRef == null || !itemButtons.TryGetValue(equippedItemRef.KeyId, out selectButton))
                {
                    selectButton = itemButtonParent.GetComponentInChildren<InventoryItemButton>();
                }

                if (selectButton != null)
                {
                    EventSystem.current.SetSelectedGameObject(selectButton.gameObject);
                }
                else
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        // ~ Abstract Interface Methods فاطق

        public override IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState)
        {
            switch (visibilityState)
            {
                case VisibilityStateEnum.Show: return showInterface(activateDuration);
                case VisibilityStateEnum.Hide: return hideInterface(deactivateDuration);
            }

            return null;
        }

        /**/// Main Methods

        private IEnumerator showInterface(float duration)
        {
            // Slides from the standby to the active position while fading in over the same
            // duration, then re-enables area events.
            return TweenOperations.runSequentialOperations(

                 TweenOperations.runParallelOperations(

                    TweenOperations.translateAnchoredPosition(appTransform, standbyPosition.anchoredPosition, activePosition.anchoredPosition, duration, Easing.Type.EaseOutQuart),
                    TweenOperations.fadeCanvasGroup(appGroup, 0.0f, 1.0f, duration)

                ),
                setIgnoreAreaFlag(false)
            );
        }

        private IEnumerator hideInterface(float duration)
        {
            // Area events are disabled before the slide starts, so leaving the area while the
            // panel moves away raises nothing.
            return TweenOperations.runSequentialOperations(

                setIgnoreAreaFlag(true),

                TweenOperations.runParallelOperations(

                    TweenOperations.translateAnchoredPosition(appTransform, activePosition.anchoredPosition, standbyPosition.anchoredPosition, duration, Easing.Type.EaseOutQuart),
                    TweenOperations.fadeCanvasGroup(appGroup, 1.0f, 0.0f, duration)

                )
            );
        }

        private IEnumerator setIgnoreAreaFlag(bool d)
        {
            // Yielding once before setting the flag delays the change by one step of whatever runs
            // this enumerator.
            yield return null;

            ignoreAreaEvents = d;
        }

        private InventoryItemButton createItemButton(CBDatabaseRef itemRef)
        {
            InventoryItemButton itemButton;

            // If the item already has a button, that button is returned, so a repeated add event
            // creates no second button.
            if (!itemButtons.TryGetValue(itemRef.KeyId, out itemButton))
            {
                ItemDatabaseEntry itemDBE = (ItemDatabaseEntry)itemDB.GetEntry(itemRef);

                itemButton = Instantiate(itemButtonPrefab, itemButtonParent);

                // A new button shows its notification marker from the start if a notification
                // already exists for this inventory and item.
                itemButton.SetNotificationState(notificationsSystem.ExistsNotification<InventoryItemNotificationData>(

                    d => d.Inventory.KeyId == inventoryRef.KeyId &&
                         d.Item.KeyId == itemRef.KeyId
                ));

                itemButton.SetItemSprite(itemDBE.GetInventoryIcon());

                itemButtons.Add(itemRef.KeyId, itemButton);
                // Both maps are written together, and destroyItemButton removes from both.
                itemRefs.Add(itemButton.gameObject.GetInstanceID(), itemRef);
            }

            return itemButton;
        }

        /// <summary>
        /// Returns the removed button, or null when the item had none. Unity destroys the object at
        /// the end of the frame, so the caller can still compare it with the current UI selection.
        /// </summary>
        private InventoryItemButton destroyItemButton(CBDatabaseRef itemRef)
        {
            InventoryItemButton itemButton = null;

            if (itemButtons.TryGetValue(itemRef.KeyId, out itemButton))
            {
                itemButtons.Remove(itemRef.KeyId);
                itemRefs.Remove(itemButton.gameObject.GetInstanceID());

                Destroy(itemButton.gameObject);
            }

            return itemButton;
        }

        private void clearItems()
        {
            foreach (InventoryItemButton itemButton in itemButtons.Values)
            {
                Destroy(itemButton.gameObject);
            }

            itemButtons.Clear();
        }

        private void onInventoryChangedEvent(CBDatabaseRef inventoryRef)
        {
            // Buttons are always cleared first, so a null inventory leaves the view empty.
            clearItems();
  
            if (inventoryRef != null)
            {
                // Stores a new reference built from the key, not the object the event passed.
                this.inventoryRef = new CBDatabaseRef(inventoryRef.KeyId);

                List<CBDatabaseRef> itemList = inventorySystem.GetAllItems(this.inventoryRef);

                foreach (CBDatabaseRef itemRef in itemList)
                {
                    createItemButton(itemRef);
                }

                // Replays the stored notifications for this inventory through the push handler to
                // set markers on the new buttons.
                List<InventoryItemNotificationData> itemNotificationDatas = notificationsSystem.GetNotifications<InventoryItemNotificationData>(

                    d => d.Inventory.KeyId == this.inventoryRef.KeyId
                );

                foreach (InventoryItemNotificationData itemNotificationData in itemNotificationDatas)
                {
                    onNotificationPushEvent(itemNotificationData);
                }
            }
        }

        private void onItemAddedEvent(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef)
        {
            // Items added to inventories other than the current one, or before there is one, are
            // ignored.
            if (inventorySystem.GetCurrentInventory() != null && inventorySystem.GetCurrentInventory().KeyId == inventoryRef.KeyId)
            {
                InventoryItemButton itemButton = createItemButton(itemRef);

                // When navigating without a pointer, with focus and nothing selected, the new
                // button takes the selection so navigation has a target.
                if (EventSystem.current.currentSelectedGameObject == null && itemButton != null && !InputSystem.IsPointerActive && inputFocus)
                {
                    EventSystem.current.SetSelectedGameObject(itemButton.gameObject);
                }
            }
        }

        private void onItemRemovedEvent(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef)
        {
            if (inventorySystem.GetCurrentInventory() != null && inventorySystem.GetCurrentInventory().KeyId == inventoryRef.KeyId)
            {
                InventoryItemButton itemButton = destroyItemButton(itemRef);

                // If the removed button held the UI selection, the selection moves to the first
                // button found under the parent, if there is one.
                if (itemButton != null && EventSystem.current.currentSelectedGameObject == itemButton.gameObject)
                {
                    itemButton = itemButtonParent.GetComponentInChildren<InventoryItemButton>();

                    if (itemButton != null)
                    {
                        EventSystem.current.SetSelectedGameObject(itemButton.gameObject);
                    }
                }
            }
        }

        private void onItemSelectedEvent(CBDatabaseRef itemRef)
        {
            InventoryItemButton itemButton;

            // The null check also catches a button whose game object Unity has destroyed, because
            // Unity's equality treats destroyed objects as null.
            if (itemButtons.TryGetValue(itemRef.KeyId, out itemButton) && itemButton != null)
            {
                itemButton.Select();
            }

            // Stored even when no button matches, so a later clear event still resets it.
            selectedItemRef = itemRef;
        }

        private void onItemClearedEvent()
        {
            if (selectedItemRef != null)
            {
                InventoryItemButton itemButton;

                if (itemButtons.TryGetValue(selectedItemRef.KeyId, out itemButton) && itemButton != null)
                {
                    itemButton.Deselect();
                }

                selectedItemRef = null;
            }
        }

        private void onEquippedItemChangedEvent(CBDatabaseRef itemRef)
        {
            InventoryItemButton itemButton;

            // Only the matching button's background changes here.
            if (itemButtons.TryGetValue(itemRef.KeyId, out itemButton) && itemButton != null)
            {
                itemButton.SetBackgroundSprite(itemEquippedBackground);
            }
        }

        private void onEquippedItemClearedEvent()
        {
            CBDatabaseRef itemRef = inventorySystem.GetEquippedItem();

            InventoryItemButton itemButton;

            if (itemRef != null && itemButtons.TryGetValue(itemRef.KeyId, out itemButton) && itemButton != null)
            {
                itemButton.SetBackgroundSprite(null);
            }
        }
    
        private void onNotificationPushEvent(BaseNotificationData notificationData)
        {
            InventoryItemNotificationData itemNotificationData = notificationData as InventoryItemNotificationData;

            InventoryItemButton itemButton;

            // Notifications of other types or other inventories, or before the view has an
            // inventory, are ignored, as are items that have no button.
            if (itemNotificationData != null && 
                inventoryRef != null &&
                inventoryRef.KeyId == itemNotificationData.Inventory.KeyId && 
                itemButtons.TryGetValue(itemNotificationData.Item.KeyId, out itemButton))
            {
                itemButton.SetNotificationState(true);
            }
        }

        private void onNotificationClearEvent(BaseNotificationData notificationData)
        {
            InventoryItemNotificationData itemNotificationData = notificationData as InventoryItemNotificationData;

            InventoryItemButton itemButton;

            // Same filter as the push handler, but turns the marker off.
            if (itemNotificationData != null && 
                inventoryRef != null &&
                inventoryRef.KeyId == itemNotificationData.Inventory.KeyId && 
                itemButtons.TryGetValue(itemNotificationData.Item.KeyId, out itemButton))
            {
                itemButton.SetNotificationState(false);
            }
        }

        private void onInputDeviceChangedEvent(global::InControl.InputDevice inputDevice)
        {
            // A device change can switch between pointer and navigation input, and both updates
            // depend on which is in use.
            updateInteractableState();
            updateSelectedGameObject();
        }

        /**/// Event Handlers

        public void OnSelectInventoryEntry(BaseEventData eventData)
        {
            CBDatabaseRef itemRef;

            // Only selections of this view's buttons are handled. The event is marked used, the
            // selection goes to the InventorySystem, and every notification for that item in the
            // current inventory is cleared.
            if (itemRefs.TryGetValue(eventData.selectedObject.GetInstanceID(), out itemRef))
            {
                eventData.Use();

                inventorySystem.SetSelectedItem(itemRef);

                List<InventoryItemNotificationData> itemNotificationDatas = notificationsSystem.GetNotifications<InventoryItemNotificationData>(

                    d => d.Inventory.KeyId == inventoryRef.KeyId &&
                         d.Item.KeyId == itemRef.KeyId
                );

                foreach (InventoryItemNotificationData itemNotificationData in itemNotificationDatas)
                {
                    notificationsSystem.ClearNotification(itemNotificationData);
                }
            }
        }

        public void OnDeselectInventoryEntry(BaseEventData eventData)
        {
            // Any deselect event clears the inventory selection, whichever object raised it.
            eventData.Use();

            inventorySystem.ClearSelectedItem();
        }

        public void OnEnteredArea(BaseEventData eventData)
        {
            // The event is raised only when area events are not suppressed and at least one
            // handler is subscribed.
            if (!ignoreAreaEvents && 
                 AreaEnteredEvent != null)
            {
                AreaEnteredEvent.Invoke();
            }
        }

        public void OnExitArea(BaseEventData eventData)
        {
            if (!ignoreAreaEvents && AreaExitedEvent != null)
            {
                AreaExitedEvent.Invoke();
            }
        }
    }
}
