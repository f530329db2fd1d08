/*
 * Turns events from other systems into notifications, stores them in a savegame entry and
 * announces each change to listeners. Timber profile matches, Unter location unlocks and item
 * additions each push a new notification; removing an item clears every stored inventory
 * notification naming the same inventory and item. Push and clear raise their events only when the
 * stored list actually changed. Readers get copies of the stored list, optionally filtered by
 * subclass and predicate.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalveTec.Databases;
using ZalveTec.Systems;
using System;

namespace ZalveTec.Larry 
{
	public class NotificationsSystem:CBSystem 
	{
		#region Inspector data
		
		[Header("Savegame Entries")]
		[SerializeField]
		private NotificationSavegameEntry notificationData = null;

		[Header("System dependencies")]
		[SerializeField]
		private TimberSystem timberSystem = null;
		[SerializeField]
		private UnterSystem unterSystem = null;
		[SerializeField]
		private InventorySystem inventorySystem = null;

		#endregion

		#region Internal data

		public delegate void NotificationDelegate(BaseNotificationData notificationData);

		public event NotificationDelegate NotificationPushEvent;
		public event NotificationDelegate NotificationClearEvent;

		#endregion

		#region MonoBehaviour implementation methods
		
		// OnEnable is called when the object becomes enabled and active.
		void OnEnable () {
			
			// Every registration here is undone in both OnDisable and OnDestroy, which detach the
			// same handlers.
			notificationData.RegisterListeners ();

			timberSystem.TimberProfileMatchedEvent += onTimberProfileMatchedEvent;
			unterSystem.UnterLocationUnlockedEvent += onUnterLocationUnlockedEvent;
			inventorySystem.ItemAddedEvent += onItemAddedEvent;
			inventorySystem.ItemRemovedEvent += onItemRemovedEvent;
		}
		
		// OnDisable is called when the behaviour becomes disabled or inactive.
		void OnDisable () {
			
			notificationData.DeregisterListeners ();

			timberSystem.TimberProfileMatchedEvent -= onTimberProfileMatchedEvent;
			unterSystem.UnterLocationUnlockedEvent -= onUnterLocationUnlockedEvent;
			inventorySystem.ItemAddedEvent -= onItemAddedEvent;
			inventorySystem.ItemRemovedEvent -= onItemRemovedEvent;
		}
		
		// OnDestroy is executed when the object is destroyed.
		void OnDestroy () {
			
			notificationData.DeregisterListeners ();

			timberSystem.TimberProfileMatchedEvent -= onTimberProfileMatchedEvent;
			unterSystem.UnterLocationUnlockedEvent -= onUnterLocationUnlockedEvent;
			inventorySystem.ItemAddedEvent -= onItemAddedEvent;
			inventorySystem.ItemRemovedEvent -= onItemRemovedEvent;
		}
		
		#endregion

		public List<BaseNotificationData> GetNotifications() {

			// Returns a copy, so callers can iterate while pushes or clears change the stored
			// list.
			return new List<BaseNotificationData>(notificationData.GetEnumerable());
		}

		public List<T> GetNotifications<T>() where T:BaseNotificationData {

			var list = GetNotifications();
			// Keeps only instances of T and casts them; for a list holding one Timber and two
			// inventory notifications, asking for InventoryItemNotificationData returns the two.
			return list.FindAll(delegate(BaseNotificationData d) {
				return d is T;
			}).ConvertAll(new Converter<BaseNotificationData, T>(delegate(BaseNotificationData d) {
				return (T)d;
			}));
		}

		public List<T> GetNotifications<T>(Predicate<T> match) where T:BaseNotificationData {

			var list = GetNotifications<T>();
			return list.FindAll(match);
		}

		public bool ExistsNotification<T>(Predicate<T> match) where T:BaseNotificationData {

			var list = GetNotifications<T>();
			return list.Exists(match);
		}

		public void PushNotification(BaseNotificationData notificationData) {

			// AddNotification returns false when the list already contains this object, and then
			// no push event is raised.
			if (this.notificationData.AddNotification(notificationData)) {
				throwNotificationPushEvent(notificationData);
			}
		}

		public void ClearNotification(BaseNotificationData notificationData) {

			// The clear event fires only when the object was found and removed.
			if (this.notificationData.RemoveNotification(notificationData)) {
				throwNotificationClearEvent(notificationData);
			}
		}

		#region Sender callbacks

		private void onTimberProfileMatchedEvent(CBDatabaseRef profile) {

			PushNotification(new TimberProfileMatchedNotificationData(profile));
		}

		private void onUnterLocationUnlockedEvent(CBDatabaseRef locationRef) {

			PushNotification(new UnterLocationUnlockedNotificationData(locationRef));
		}

		private void onItemAddedEvent(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {

			PushNotification(new InventoryItemNotificationData(inventoryRef, itemRef));
		}

		private void onItemRemovedEvent(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef) {

			// Matches by the key ids of inventory and item, so every stored notification about
			// this pair is cleared, including several pushed by separate additions.
			var list = GetNotifications<InventoryItemNotificationData>(delegate(InventoryItemNotificationData d) {
				return (d.Inventory.KeyId == inventoryRef.KeyId && d.Item.KeyId == itemRef.KeyId);  
			});

			foreach (var d in list) {
				// The list is a copy, so clearing inside the loop does not disturb the iteration.
				ClearNotification(d);
			}
		}

		#endregion

		#region Internal methods

		// Throws a notification push event.
		private void throwNotificationPushEvent(BaseNotificationData notificationData) {

			if (NotificationPushEvent != null) {
				NotificationPushEvent(notificationData);
			}
		}

		// Throws a notification clear event.
		private void throwNotificationClearEvent(BaseNotificationData notificationData) {

			if (NotificationClearEvent != null) {
				NotificationClearEvent(notificationData);
			}
		}

		#endregion
	}
}
