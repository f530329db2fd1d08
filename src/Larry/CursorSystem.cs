/*
 * Tracks the game cursor's screen position, the database reference of its current appearance and
 * its visibility, and broadcasts each change through its events. LateUpdate polls InputSystem for
 * the position; setters raise events only when a value actually changes. Visibility reported to
 * listeners is forced to Hide while ActionSystem runs a cutscene, and cutscene start and end
 * re-broadcast it. The ActionSystem and InputSystem fields must be assigned, as enabling and the
 * first frame use them.
 */
using UnityEngine;

using ZalveTec.Utils;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SystemManager))]
	public class CursorSystem : CBSystem
	{
		#region Events
		public delegate void VisibilityStateChangedDelegate(VisibilityStateEnum visibilityState);
		public event VisibilityStateChangedDelegate VisibilityStateChangedEvent;

		public delegate void CursorPositionChangedDelegate(Vector3 position);
		public event CursorPositionChangedDelegate PositionChangedEvent;

		public delegate void CursorChangedDelegate(CBDatabaseRef cursorRef);
		public event CursorChangedDelegate CursorChangedEvent;
		#endregion

		#region Configuration data
		[Header("Config")]
		[SerializeField, CBDatabaseRefType(typeof(CursorsDatabase))] private CBDatabaseRef defaultCursor;
		[SerializeField] private VisibilityStateEnum defaultCursorVisibilityState;
		#endregion

		#region System dependencies
		[Header("System dependencies")]
		[SerializeField] private ActionSystem actionSystem;
		[SerializeField] private InputSystem inputSystem;
		#endregion

		#region RunTime data
		[Header("RunTime Data")]
		[SerializeField, ReadOnly] private Vector3 currentPosition;
		[SerializeField, ReadOnly] private CBDatabaseRef currentCursor;
		/// <summary>
		/// Starts as Hide, so a default state of Hide raises no event in Awake.
		/// </summary>
		[SerializeField, ReadOnly] private VisibilityStateEnum currentCursorState = VisibilityStateEnum.Hide;
		#endregion

		#region Position methods
		public Vector3 GetPosition()
		{
			return currentPosition;
		}
		#endregion

		#region MonoBehavior
		private void Awake()
		{
			// Default appearance and visibility go through the setters, so their change checks and
			// events apply.
			ResetCursor();
			SetVisibility(defaultCursorVisibilityState);

			// The operating-system pointer is hidden and confined to the window;
			// OnApplicationFocus shows it again while the application is unfocused.
			UnityEngine.Cursor.visible = false;
			UnityEngine.Cursor.lockState = CursorLockMode.Confined;
		}

		private void OnEnable()
		{
			actionSystem.CutsceneStartedEvent += onCutsceneStarted;
			actionSystem.CutsceneEndedEvent += onCutsceneEnded;
		}

		private void OnDisable()
		{
			actionSystem.CutsceneStartedEvent -= onCutsceneStarted;
			actionSystem.CutsceneEndedEvent -= onCutsceneEnded;
		}

		private void OnDestroy()
		{
			actionSystem.CutsceneStartedEvent -= onCutsceneStarted;
			actionSystem.CutsceneEndedEvent -= onCutsceneEnded;
		}

		private void LateUpdate()
		{
			Vector3 position = inputSystem.GetCursorPosition();
			if (currentPosition != position)
			{
				currentPosition = position;
				throwCursorPositionEvent();
			}
		}

		private void OnApplicationFocus(bool focus)
		{
			UnityEngine.Cursor.visible = !focus;
		}
		#endregion

		#region Cursor methods
		/// <summary>
		/// Only stores the default; the current cursor changes when ResetCursor is next called.
		/// </summary>
		public void SetDefaultCursor(CBDatabaseRef cursor)
		{
			defaultCursor = cursor;
		}

		public void SetCursor(CBDatabaseRef cursor)
		{
			// Cursors are compared by KeyId, so setting one with the same key raises no event.
			if (currentCursor.KeyId != cursor.KeyId)
			{
				currentCursor = cursor;
				throwCursorChangedEvent();
			}
		}

		public void ResetCursor()
		{
			SetCursor(defaultCursor);
		}

		public CBDatabaseRef GetCursor()
		{
			return currentCursor;
		}
		#endregion

		#region Display methods
		public void SetVisibility(VisibilityStateEnum visibilityState)
		{
			if (currentCursorState != visibilityState)
			{
				currentCursorState = visibilityState;
				throwCursorVisibilityStateChangedEvent();
			}
		}

		public VisibilityStateEnum GetVisibilityState()
		{
			VisibilityStateEnum state = currentCursorState;
			// A running cutscene overrides the stored state without changing it, so the stored
			// state returns when the cutscene ends.
			if (actionSystem.IsCutsceneRunning())
			{
				state = VisibilityStateEnum.Hide;
			}
			return state;
		}
		#endregion

		#region Cutscene event listeners
		private void onCutsceneStarted()
		{
			// Re-broadcast so listeners pick up the cutscene override, which SetVisibility would
			// not report because the stored state did not change.
			throwCursorVisibilityStateChangedEvent();
		}

		private void onCutsceneEnded()
		{
			throwCursorVisibilityStateChangedEvent();
		}
		#endregion

		#region Event throwers
		private void throwCursorPositionEvent()
		{
			if (PositionChangedEvent != null) { PositionChangedEvent(currentPosition); }
		}

		private void throwCursorChangedEvent()
		{
			if (CursorChangedEvent != null) { CursorChangedEvent(currentCursor); }
		}

		private void throwCursorVisibilityStateChangedEvent()
		{
			if (VisibilityStateChangedEvent != null) { VisibilityStateChangedEvent(GetVisibilityState()); }
		}
		#endregion
	}
}
