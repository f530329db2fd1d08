/*
 * Runs a configured action each time the PlayerPrefsSystem reports a change to one chosen
 * preference. Awake resolves both systems, OnEnable subscribes to the change event, and OnDisable
 * and OnDestroy unsubscribe, so only enabled components react. A change arrives as a database ref,
 * and only one whose KeyId matches this component's pref starts the action.
 */
using UnityEngine;

using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Actions;

namespace ZalveTec.Settings
{
	public class CBExecuteOnPlayerPrefChange : MonoBehaviour, CBComponent<PlayerPrefsSystem>, CBComponent<ActionSystem>
	{	
		#region Variables (inspector)

		[SerializeField][CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
		private CBDatabaseRef playerPref;

		[SerializeField] private CBBaseAction action;

		#endregion Variables (inspector)
		
		#region Constants

		#endregion Constants
		
		#region Variables (runtime)

		/// <summary>
		/// Both references are static and shared by every instance, so Awake looks them up only
		/// while they are still null.
		/// </summary>
		private static PlayerPrefsSystem playerPrefsSystem;
		private static ActionSystem actionSystem;
		
		#endregion Variables (runtime)

		#region Registration

		public void RegisterSystem(PlayerPrefsSystem System)
		{
			playerPrefsSystem = System;
		}
		
		public void RegisterSystem(ActionSystem System)
		{
			actionSystem = System;
		}
		
		#endregion Registration

		#region Functionality

		private void Awake()
		{
			if (playerPrefsSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
			}
			if (actionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ActionSystem>());
			}
		}

		private void OnEnable()
		{
			// Unity runs Awake before OnEnable on the same object, so the system is already
			// resolved when this subscribes.
			playerPrefsSystem.PlayerPrefsChangedEvent += this.onPlayerPrefsChanged;
		}
		
		private void OnDisable()
		{
			playerPrefsSystem.PlayerPrefsChangedEvent -= this.onPlayerPrefsChanged;
		}
		
		private void OnDestroy()
		{
			// Unsubscribing again after OnDisable does nothing, because removing a delegate that
			// is not subscribed has no effect.
			playerPrefsSystem.PlayerPrefsChangedEvent -= this.onPlayerPrefsChanged;
		}
		
		public void onPlayerPrefsChanged(CBDatabaseRef playerPrefRef)
		{
			// Compares only KeyId, so a ref that PlayerPrefsSystem builds from a bare key id while
			// loading still matches.
			if (playerPref.KeyId == playerPrefRef.KeyId)
			{
				actionSystem.StartAction(action);
			}
		}

		#endregion Functionality
	}
}
