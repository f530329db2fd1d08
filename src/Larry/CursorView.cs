/*
 * Draws the in-game cursor on a canvas from the state kept by CursorSystem, HotspotSystem and
 * InventorySystem. Awake resolves those systems and the cursor and item databases; Start pulls the
 * current values once, and OnEnable subscribes to their events for later changes. Position events
 * move the cursor image, visibility events scale it in or out with a coroutine, and cursor,
 * hotspot and item events pick the sprites and switch the cursor between its context and item
 * modes through updateMode.
 */
using UnityEngine;
using UnityEngine.UI;

using ZalveTec.Utils;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	public class CursorView : MonoBehaviour, CBComponent<CursorSystem>, CBComponent<HotspotSystem>, CBComponent<InventorySystem>
	{
		#region Scene references
		[Header("References")]
		[SerializeField] private Canvas canvas;
		[SerializeField] private RectTransform canvasTransform;
		[Space]
		[SerializeField] private Cursor cursor;
		[SerializeField] private Transform cursorTransform;
		#endregion

		#region Configuration data
		[Header("Config")]
		[SerializeField] private float fadeinDuration;
		[SerializeField] private float fadeoutDuration;
		[SerializeField] private Easing.Type fadeinEasingType;
		[SerializeField] private Easing.Type fadeoutEasingType;
		#endregion

		#region RunTime data
		[Header("RunTime Data")]
		[SerializeField, ReadOnly] private VisibilityStateEnum cursorState;
		[SerializeField, ReadOnly] private VisibilityStateEnum visibilityState;
		[SerializeField, ReadOnly] private bool hotspotSelected;
		[SerializeField, ReadOnly] private bool itemSelected;
		[SerializeField, ReadOnly] private bool itemEquipped;
		#endregion

		#region Sytem dependencies
		/// <summary>
		/// Static, so all instances share one reference per system; the RegisterSystem overloads
		/// set it and Awake looks it up only while it is null.
		/// </summary>
		private static CursorSystem cursorSystem;
		private static HotspotSystem hotspotSystem;
		private static InventorySystem inventorySystem;
		#endregion

		#region Databases
		private CursorsDatabase cursorDB;
		private ItemDatabase itemDB;
		#endregion

		#region RunTime
		private Coroutine activeStateCoroutine;
		#endregion

		#region System Registration
		public void RegisterSystem(CursorSystem System)
		{
			cursorSystem = System;
		}

		public void RegisterSystem(HotspotSystem System)
		{
			hotspotSystem = System;
		}

		public void RegisterSystem(InventorySystem System)
		{
			inventorySystem = System;
		}
		#endregion

		#region MonoBehaviour methods
		private void Awake()
		{
			// Systems are resolved here because OnEnable, which subscribes to them, runs right
			// after Awake.
			if (cursorSystem == null) { RegisterSystem(SystemManager.GetSystem<CursorSystem>()); }
			if (hotspotSystem == null) { RegisterSystem(SystemManager.GetSystem<HotspotSystem>()); }
			if (inventorySystem == null) { RegisterSystem(SystemManager.GetSystem<InventorySystem>()); }
			cursorDB = CBDatabaseManager.GetDatabase<CursorsDatabase>();
			itemDB = CBDatabaseManager.GetDatabase<ItemDatabase>();
		}

		private void Start()
		{
			// Events report only later changes, so the current cursor, visibility, position and
			// items are applied once here.
			setCursor(cursorSystem.GetCursor());
			onCursorVisibilityStateChangedEvent(cursorSystem.GetVisibilityState());
			onCursorPositionChangedEvent(cursorSystem.GetPosition());

			onSelectedItemChangedEvent(inventorySystem.GetSelectedItem());
			onEquippedItemChangedEvent(inventorySystem.GetEquippedItem());
		}

		private void OnEnable()
		{
			cursorSystem.VisibilityStateChangedEvent += onCursorVisibilityStateChangedEvent;
			cursorSystem.PositionChangedEvent += onCursorPositionChangedEvent;
			cursorSystem.CursorChangedEvent += onCursorChangedEvent;
			hotspotSystem.HotspotSelectedEvent += onHotspotSelectedEvent;
			hotspotSystem.HotspotDeselectedEvent += onHotspotDeselectedEvent;
			inventorySystem.SelectedItemChangedEvent += onSelectedItemChangedEvent;
			inventorySystem.SelectedItemClearedEvent += onSelectedItemClearedEvent;
			inventorySystem.EquippedItemChangedEvent += onEquippedItemChangedEvent;
			inventorySystem.EquippedItemClearedEvent += onEquippedItemClearedEvent;
		}

		private void OnDisable()
		{
			cursorSystem.VisibilityStateChangedEvent -= onCursorVisibilityStateChangedEvent;
			cursorSystem.PositionChangedEvent -= onCursorPositionChangedEvent;
			cursorSystem.CursorChangedEvent -= onCursorChangedEvent;
			hotspotSystem.HotspotSelectedEvent -= onHotspotSelectedEvent;
			hotspotSystem.HotspotDeselectedEvent -= onHotspotDeselectedEvent;
			inventorySystem.SelectedItemChangedEvent -= onSelectedItemChangedEvent;
			inventorySystem.SelectedItemClearedEvent -= onSelectedItemClearedEvent;
			inventorySystem.EquippedItemChangedEvent -= onEquippedItemChangedEvent;
			inventorySystem.EquippedItemClearedEvent -= onEquippedItemClearedEvent;
		}

		private void OnDestroy()
		{
			cursorSystem.VisibilityStateChangedEvent -= onCursorVisibilityStateChangedEvent;
			cursorSystem.PositionChangedEvent -= onCursorPositionChangedEvent;
			cursorSystem.CursorChangedEvent -= onCursorChangedEvent;
			hotspotSystem.HotspotSelectedEvent -= onHotspotSelectedEvent;
			hotspotSystem.HotspotDeselectedEvent -= onHotspotDeselectedEvent;
			inventorySystem.SelectedItemChangedEvent -= onSelectedItemChangedEvent;
			inventorySystem.SelectedItemClearedEvent -= onSelectedItemClearedEvent;
			inventorySystem.EquippedItemChangedEvent -= onEquippedItemChangedEvent;
			inventorySystem.EquippedItemClearedEvent -= onEquippedItemClearedEvent;
		}
		#endregion

		#region Cursor methods
		private void updateState()
		{
			VisibilityStateEnum newState = cursorState;
			// Nothing happens when the requested state is already applied, so repeated events
			// don't restart a tween.
			if (visibilityState != newState)
			{
				// Any running fade is stopped so the new tween is the only one scaling the cursor;
				// the new tween starts from a full 0 or 1 scale, not from where the stopped one
				// left it.
				if (activeStateCoroutine != null)
				{
					StopCoroutine(activeStateCoroutine);
					activeStateCoroutine = null;
				}

				visibilityState = newState;
				switch (visibilityState)
				{
					case VisibilityStateEnum.Show: activeStateCoroutine = StartCoroutine(showCursor()); break;
					case VisibilityStateEnum.Hide: activeStateCoroutine = StartCoroutine(hideCursor()); break;
				}
			}
		}

		private void updateMode()
		{
			// Item mode is used only while an item is equipped, and it is told whether a hotspot
			// or an item is also selected; otherwise the context mode is used.
			if (itemEquipped)
			{
				cursor.SwitchToItem(hotspotSelected || itemSelected);
			}
			else
			{
				cursor.SwitchToContext();
			}
		}
		
		private void setCursor(CBDatabaseRef cursorRef)
		{
			CursorsDatabaseEntry cursorDBEntry = cursorDB.GetEntry(cursorRef);
			// An unknown reference keeps the previous sprites and pivot, but the mode is still
			// refreshed.
			if (cursorDBEntry != null)
			{
				// The entry's hotspot becomes the pivot, so that point of the image sits on the
				// pointer position set by onCursorPositionChangedEvent.
				cursor.CursorTransform.pivot = cursorDBEntry.GetHotspot();
				cursor.SetCursorSprite(cursorDBEntry.GetIcon());
				cursor.SetContextSprite(cursorDBEntry.GetContextIcon());
				cursor.SetItemBackgroundSprite(cursorDBEntry.GetBackgroundIcon());
			}

			updateMode();
		}
		#endregion

		#region Display methods
		private System.Collections.IEnumerator showCursor()
		{
			yield return TweenOperations.scale(cursorTransform, Vector3.zero, Vector3.one, fadeinDuration, fadeinEasingType);
		}

		private System.Collections.IEnumerator hideCursor()
		{
			yield return TweenOperations.scale(cursorTransform, Vector3.one, Vector3.zero, fadeoutDuration, fadeoutEasingType);
		}
		#endregion

		#region Cursor Event listenters
		private void onCursorVisibilityStateChangedEvent(VisibilityStateEnum cursorState)
		{
			if (this.cursorState != cursorState)
			{
				this.cursorState = cursorState;
				updateState();
			}
		}

		private void onCursorPositionChangedEvent(Vector3 position)
		{
			Vector2 localPoint;
			// The screen point goes into the canvas's local space using the canvas camera and back
			// to world space, which places the image under the pointer.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasTransform, position, canvas.worldCamera, out localPoint);
			cursor.CursorTransform.position = canvasTransform.TransformPoint(localPoint);
		}

		private void onCursorChangedEvent(CBDatabaseRef cursorRef)
		{
			setCursor(cursorRef);
		}

		private void onHotspotSelectedEvent(HotspotComponent hotspot)
		{
			hotspotSelected = hotspot != null;
			setCursor(hotspot.Cursor);
		}

		private void onHotspotDeselectedEvent()
		{
			hotspotSelected = false;
			// Leaving a hotspot restores the cursor CursorSystem currently holds, not the default.
			setCursor(cursorSystem.GetCursor());
		}

		private void onSelectedItemChangedEvent(CBDatabaseRef itemRef)
		{
			itemSelected = (itemRef != null);
			updateMode();
		}

		private void onSelectedItemClearedEvent()
		{
			itemSelected = false;
			updateMode();
		}

		private void onEquippedItemChangedEvent(CBDatabaseRef itemRef)
		{
			// The item counts as equipped only if its reference is non-null and found in the item
			// database; only then is the item sprite replaced.
			itemEquipped = false;
			if (itemRef != null)
			{
				ItemDatabaseEntry itemDBEntry = itemDB.GetEntry(itemRef);
				if (itemDBEntry != null)
				{
					itemEquipped = true;
					cursor.SetItemSprite(itemDBEntry.GetInventoryIcon());
				}
			}

			updateMode();
		}

		private void onEquippedItemClearedEvent()
		{
			itemEquipped = false;
			updateMode();
		}
		#endregion
	}
}
