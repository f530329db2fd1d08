using System;
using System.Collections.Generic;
using UnityEngine;

using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Actions;

namespace ZalveTec.Larry {
	/// <summary>
	/// 	 Inventory system.
	/// </summary>
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SystemManager))]
	public class InventorySystem : CBSystem {

		#region Inspector data

		[Header("System dependencies")]
		[SerializeField]
		private ActionSystem actionSystem;
		[SerializeField]
		private CharacterSystem characterSystem;

		[Header("Savegame Entries")]
		[SerializeField]
		private InventorySystemSavegameEntry systemData;
		[SerializeField]
		private InventorySavegameEntry inventoryData;

		#endregion

		#region Internal data
		
		/// <summary>
		///     Event that gets invoked whenever an item is added to an inventory.
		/// </summary>
		public event InventoryItemDelegate ItemAddedEvent;

		/// <summary>
		///     Event that gets invoked whenever an item is removed from an inventory.
		/// </summary>
		public event InventoryItemDelegate ItemRemovedEvent;

		/// <summary>
		///     Event that gets invoked whenever the equipped item changes.
		/// </summary>
		public event ItemDelegate EquippedItemChangedEvent;

		/// <summary>
		///     Event that gets invoked whenever the equipped item is cleared.
		/// </summary>
		public event ItemClearedDelegate EquippedItemClearedEvent;

		/// <summary>
		///     Event that gets invoked whenever the selected item changes.
		/// </summary>
		public event ItemDelegate SelectedItemChangedEvent;

		/// <summary>
		///     Event that gets invoked whenever the select item is cleared.
		/// </summary>
		public event ItemClearedDelegate SelectedItemClearedEvent;

		/// <summary>
		///     Event that gets invoked whenever the current inventory is changed.
		/// </summary>
		public event InventoryDelegate InventoryChangedEvent;
		
		/// <summary>
		///     Delegate signatures.
		/// </summary>
		public delegate void InventoryItemDelegate(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef);
		public delegate void InventoryDelegate(CBDatabaseRef inventoryRef);
		public delegate void ItemDelegate(CBDatabaseRef itemRef);
		public delegate void ItemClearedDelegate();

		private CBDatabaseRef currentInventoryRef = null;
		private CBDatabaseRef selectedItemRef = null;

		private Dictionary<string, InventoryComponent> inventoryComponents = null;

		private InventoryComponent getInventoryComponent(string inventoryId)
		{
			InventoryComponent inventoryComponent = null;
			// A missing id creates the component from its prefab once, parented under this system,
			// and caches it for reuse.
			if (!inventoryComponents.TryGetValue(inventoryId, out inventoryComponent))
			{
				inventoryComponent = Instantiate<InventoryComponent>(inventoryData.GetInventoryComponent(inventoryId), transform);
				inventoryComponents.Add(inventoryId, inventoryComponent);
			}
			return inventoryComponent;
		}

		#endregion

		#region MonoBehaviour implementation methods

		// Awake is called when the script instance is being loaded.
		void Awake() {

			inventoryComponents = new Dictionary<string, InventoryComponent>();
		}

		// OnEnable is called when the object becomes enabled and active.
		void OnEnable() {

			systemData.RegisterListeners();
			inventoryData.RegisterListeners();

			characterSystem.CurrentCharacterChangedEvent += onCurrentCharacterChangedEvent;
		}

		// OnDisable is called when the behaviour becomes disabled or inactive.
		void OnDisable() {

			systemData.DeregisterListeners();
			inventoryData.DeregisterListeners();

			characterSystem.CurrentCharacterChangedEvent -= onCurrentCharacterChangedEvent;
		}

		// OnDestroy is executed when the object is destroyed.
		void OnDestroy() {

			systemData.DeregisterListeners();
			inventoryData.DeregisterListeners();

			characterSystem.CurrentCharacterChangedEvent -= onCurrentCharacterChangedEvent;
		}

		// LateUpdate is called every frame, if the Behaviour is enabled.
		void LateUpdate() {

			// Clear selected item on cutscene.
			if (actionSystem.IsCutsceneRunning()) {
				// This runs every frame of a cutscene, but SetSelectedItem only raises events when
				// a selection exists, so the repeated call stays quiet.
				ClearSelectedItem();
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// 	Gets the current inventory the maincharacter has access to.
		/// </summary>
		/// <returns></returns>
		public CBDatabaseRef GetCurrentInventory() {

			return currentInventoryRef;
		}

		//--------------------------------------------------------------------------------

		/// <summary>
		///     Sets the selected item to the given item reference.
		/// </summary>
		/// <param name="itemRef">Reference of the item being set as the selected item</param>
		public void SetSelectedItem(CBDatabaseRef itemRef) {

			// Check if selection changed
			if (selectedItemRef == null || itemRef == null || selectedItemRef.KeyId != itemRef.KeyId) {

				// Set selected item to new and throw event
				if (selectedItemRef != null) {
					// The cleared event fires while the old reference is still stored, so its
					// listeners run before the new selection is in place.
					throwSelectedItemClearedEvent();
				}

				// A null itemRef ends here with no selection, which is how ClearSelectedItem
				// works.
				selectedItemRef = itemRef;

				if (selectedItemRef != null) {
					throwSelectedItemChangedEvent();
				}
			}
		}
		
		/// <summary>
		///     Clears the selected item and throws events as necessary.
		/// </summary>
		public void ClearSelectedItem() {

			SetSelectedItem(null);
		}
		
		/// <summary>
		///     Gets the reference of the currently selected item.
		/// </summary>
		/// <returns>Reference of the currently selected item</returns>
		public CBDatabaseRef GetSelectedItem() {

			return selectedItemRef;
		}
		
		/// <summary>
		/// 	Set the given item as equipped item.
		/// </summary>
		/// <param name="itemRef">Item reference</param>
		public void SetEquippedItem(CBDatabaseRef itemRef) {
			// Equipping the item that is already equipped raises no events. itemRef must not be
			// null, because its KeyId is read.
			if (!systemData.IsCurrentItemSet() || systemData.GetCurrentItem() != itemRef.KeyId) {
				// The old item is cleared first, so listeners see a cleared event before the
				// changed event for the new one.
				ClearEquippedItem();
				systemData.SetCurrentItem(itemRef.KeyId);
				throwEquippedItemChangedEvent();
			}
		}

		/// <summary>
		/// 	Clears the equipped item.
		/// </summary>
		public void ClearEquippedItem() {
			if (systemData.IsCurrentItemSet()) {
				// The cleared event fires before the data is reset, so a listener calling
				// GetEquippedItem still gets the old item.
				throwEquippedItemClearedEvent();
				systemData.ClearCurrentItem();
			}
		}

		/// <summary>
		/// 	Gets the current equipped item.
		/// </summary>
		/// <returns>The equipped item.</returns>
		public CBDatabaseRef GetEquippedItem() {
			// Each call builds a new reference from the saved id, so compare results by KeyId, not
			// by reference.
			return (systemData.IsCurrentItemSet()) ? new CBDatabaseRef { KeyId = systemData.GetCurrentItem() } : null;
		}

		/// <summary>
		/// 	Checks wheter the given item is the current item.
		/// </summary>
		/// <returns><c>true</c>, if the given item is equipped, <c>false</c> otherwise.</returns>
		/// <param name="itemRef">Item reference.</param>
		private bool isCurrentItem(CBDatabaseRef itemRef) {
			
			var equippedItem = GetEquippedItem();
			return equippedItem != null && equippedItem.KeyId == itemRef.KeyId;
		}
		
		/// <summary>
		/// 	Adds the given item id to the inventory.
		/// </summary>
		/// <param name="inventoryRef">Inventory reference</param>
		/// <param name="itemRef">Item reference</param>
		public void AddItem(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {

			// Adding an item that is already present does nothing and raises no event, so repeated
			// adds cannot post duplicate notifications.
			if (!inventoryData.ContainsItem(inventoryRef.KeyId, itemRef.KeyId)) {
				inventoryData.AddItem(inventoryRef.KeyId, itemRef.KeyId);
				throwItemAddedEvent(inventoryRef, itemRef);
			}
		}
		
		/// <summary>
		/// 	Removes the given item id from the inventory.
		/// </summary>
		/// <param name="inventoryRef">Inventory reference</param>
		/// <param name="itemRef">Item reference</param>
		public void RemoveItem(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {

			if (inventoryData.ContainsItem(inventoryRef.KeyId, itemRef.KeyId)) {
				inventoryData.RemoveItem(inventoryRef.KeyId, itemRef.KeyId);
				throwItemRemovedEvent(inventoryRef, itemRef);

				// Clear content if item fitting
				var selectedItem = GetSelectedItem();
				// The item is dropped from the selection and from the equipped slot whichever
				// inventory it left, because only the item id is compared.
				if (selectedItem != null && selectedItem.KeyId == itemRef.KeyId) {
					ClearSelectedItem();
				}
				
				var equippedItem = GetEquippedItem();
				if (equippedItem != null && equippedItem.KeyId == itemRef.KeyId) {
					ClearEquippedItem();
				}
			}
		}

		/// <summary>
		/// 	Moves all items from an inventory to another
		/// </summary>
		/// <param name="fromInventoryRef">From inventory reference.</param>
		/// <param name="toInventoryRef">To inventory reference.</param>
		public void MoveAllItems(CBDatabaseRef fromInventoryRef, CBDatabaseRef toInventoryRef) {

			// GetAllItems copies the ids into a new list, so AddItem can change the data without
			// disturbing this loop.
			var items = GetAllItems(fromInventoryRef);
			foreach (var item in items) {
				AddItem(toInventoryRef, item);
			}

			// The source is emptied only after every item reaches the target, so ItemRemoved
			// events come after all ItemAdded events.
			RemoveAllItems(fromInventoryRef);
		}
		
		/// <summary>
		/// 	Removes all items from the given inventory.
		/// </summary>
		/// <param name="inventoryRef">Inventory reference.</param>
		public void RemoveAllItems(CBDatabaseRef inventoryRef) {

			// Each item is removed one at a time so that removed events fire and the selection and
			// equipped item get cleared. The copied list keeps the loop valid while the stored
			// list shrinks.
			var items = GetAllItems(inventoryRef);
			foreach (var item in items) {
				RemoveItem(inventoryRef, item);
			}

			// After the loop this is only a final clear of the stored list.
			inventoryData.RemoveAllItems(inventoryRef.KeyId);
		}
		
		/// <summary>
		/// 	Gets the entries of the given inventory.
		/// </summary>
		/// <param name="inventoryRef">Inventory reference</param>
		/// <returns>The items.</returns>
		public List<CBDatabaseRef> GetAllItems(CBDatabaseRef inventoryRef) {

			var result = new List<CBDatabaseRef>();
			// A null inventory gives an empty list rather than an exception.
			if (inventoryRef != null) {
				var keyIds = inventoryData.GetAllItems(inventoryRef.KeyId);
				foreach (var key in keyIds)
				{
					CBDatabaseRef itemRef = new CBDatabaseRef();
					itemRef.KeyId = key;
					result.Add(itemRef);
				}
			}
			return result;
		}
		
		/// <summary>
		/// 	Checks wheter the given inventory contains the given item id.
		/// </summary>
		/// <returns><c>true</c>, if item was containsed, <c>false</c> otherwise.</returns>
		/// <param name="inventoryRef">Inventory reference</param>
		/// <param name="itemRef">Item reference</param>
		public bool ContainsItem(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {

			return inventoryData.ContainsItem(inventoryRef.KeyId, itemRef.KeyId);
		}

		/// <summary>
		/// 	Examines the given item of the given inventory.
		/// </summary>
		/// <param name="inventoryRef">Inventory reference.</param>
		/// <param name="itemRef">Item reference.</param>
		public void ExamineItem(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {

			// This and the two methods below act only on the inventory the main character can
			// reach. currentInventoryRef is null until the first character change, and calling
			// before then throws.
			if (currentInventoryRef.KeyId == inventoryRef.KeyId) {
				var inventory = getInventoryComponent(inventoryRef.KeyId);
				inventory.InspectItem(itemRef);
			}
		}
		
		/// <summary>
		/// 	Combines the given items of the given inventory.
		/// </summary>
		/// <param name="inventoryRef">Inventory reference</param>
		/// <param name="item1Ref">First item reference</param>
		/// <param name="item2Ref">Second item reference</param>
		public void CombineItems(CBDatabaseRef inventoryRef, CBDatabaseRef item1Ref, CBDatabaseRef item2Ref) {
			
			if (currentInventoryRef.KeyId == inventoryRef.KeyId) {
				var inventory = getInventoryComponent(inventoryRef.KeyId);
				inventory.CombineItems(item1Ref, item2Ref);
			}
		}

		/// <summary>
		/// 	Triggers the item fallback of the given inventory.
		/// </summary>
		/// <param name="inventoryRef">Inventory reference</param>
		/// <param name="itemRef">Item reference</param>
		public void TriggerFallback(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {

			if (currentInventoryRef.KeyId == inventoryRef.KeyId) {
				var inventory = getInventoryComponent(inventoryRef.KeyId);
				inventory.TriggerFallback(itemRef);
			}
		}

		#endregion

		#region Character data callbacks

		/// <summary>
		/// 	Callback which gets called whenever the current Character changes. 
		/// 	Handles the change of the Inventory the maincharacter has access to.
		/// </summary>
		/// <param name="characterRef">Character reference</param>
		/// <param name="character">Character component</param>
		private void onCurrentCharacterChangedEvent(CBDatabaseRef characterRef, CharacterComponent character) {

			// The inventory comes from the main character, not from the character passed in, so
			// switching to another character keeps the same inventory.
			var inventoryRef = characterSystem.GetInventoryOfCharacter(characterSystem.GetMainCharacter());
			// The event fires only when the inventory id really changes.
			if (currentInventoryRef == null || currentInventoryRef.KeyId != inventoryRef.KeyId) {

				// Update data
				currentInventoryRef = inventoryRef;

				// Throw event
				throwInventoryChangedEvent();
			}
		}

		#endregion

		#region Internal methods

		// Throws inventory changed event
		private void throwInventoryChangedEvent() {

			if (InventoryChangedEvent != null) {
				InventoryChangedEvent(currentInventoryRef);
			}
		}

		// Throws equipped item set event
		private void throwEquippedItemChangedEvent() {

			if (EquippedItemChangedEvent != null) {
				// Listeners get a new reference built from the saved id, not the one passed to
				// SetEquippedItem.
				var itemRef = GetEquippedItem();
				EquippedItemChangedEvent(itemRef);
			}
		}

		// Throws equipped item clear event
		private void throwEquippedItemClearedEvent() {

			if (EquippedItemClearedEvent != null) {
				EquippedItemClearedEvent();
			}
		}

		// Sends a SelectedItemChanged event to all listeners.
		private void throwSelectedItemChangedEvent() {

			if (SelectedItemChangedEvent != null) {
				SelectedItemChangedEvent(selectedItemRef);
			}
		}

		// Sends a SelectedItemCleared event to all listeners.
		private void throwSelectedItemClearedEvent() {
			if (SelectedItemClearedEvent != null) {
				SelectedItemClearedEvent();
			}
		}

		// Sends a ItemAdded event to all listeners.
		private void throwItemAddedEvent(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {
			if (ItemAddedEvent != null) {
				ItemAddedEvent(inventoryRef, itemRef);
			}
		}

		// Sends a ItemRemoved event to all listeners.
		private void throwItemRemovedEvent(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {
			if (ItemRemovedEvent != null) {
				ItemRemovedEvent(inventoryRef, itemRef);
			}
		}

		#endregion

	}
}
