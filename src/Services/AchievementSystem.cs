/*
 * Derives achievement unlocks from player prefs and keeps them in step with an external backend. A
 * condition is a set of boolean flags that must all be set, a counter that must reach a target, or
 * a single boolean. Each pref change rechecks every achievement, marks newly met ones unlocked,
 * raises an event, saves prefs and pushes progress to the backend handler. A backend sync merges
 * remote progress into local prefs so neither side loses any, then pushes the merged state back.
 */
using UnityEngine;
using ZalveTec.Databases;
using ZalveTec.Settings;
using System.Collections.Generic;
using ZalveTec.Systems;

namespace ZalveTec.Services
{
	/// <summary>
	/// AchievementComponent typed to System
	/// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
	public class AchievementSystem : CBSystem
	{
		[Header("References")]
		[SerializeField]
		AAchievementBackendHandler backendHandler = null;
		[Header("System Dependencies")]
		[SerializeField]
		PlayerPrefsSystem playerPrefsSystem = null;
		
		AchievementsDatabase achievementDatabase;
		
		public AAchievementBackendHandler BackendHandler { set { if (backendHandler != value) backendHandler = value; } }
		
		public delegate void AchievementUnlockedDelegate(CBDatabaseRef achievementRef);
		/// <summary>
		/// Occurs when an Achievement was unlocked.
		/// </summary>
		public event AchievementUnlockedDelegate AchievementUnlockedEvent;
		
		
		void Awake()
		{
			achievementDatabase = CBDatabaseManager.GetDatabase<AchievementsDatabase>();
		}
		
		#region PlayerPref Callbacks
		void OnEnable()
		{
			// Subscribing here makes every pref change recheck all achievements; playerPrefsSystem
			// must be assigned before this component is enabled.
			playerPrefsSystem.PlayerPrefsChangedEvent += onPlayerPrefsChanged;
		}

		void OnDisable()
		{
			playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChanged;
		}

		void OnDestroy()
		{
			playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChanged;
		}
		#endregion
		
		/// <summary>
		/// Determines whether an achievement was unlocked.
		/// </summary>
		/// <returns><c>true</c> if achievement was unlocked; otherwise, <c>false</c>.</returns>
		/// <param name="entr">The achievement entry from the database.</param>
		bool isAchievementUnlocked(AchievementsDatabaseEntry entr)
		{
			bool unlocked = false;
			AchievementCondition condition = entr.GetCondition();
			switch (condition.AchievementType)
			{
				case AchievementTypeEnum.Bitfield:
					// Starts true so an empty flag list counts as unlocked; a single unset flag
					// makes it false, e.g. flags true, false, true give false.
					unlocked = true;
					foreach (AchievementBitfield flagRef in condition.Bitfields)
						unlocked = unlocked && playerPrefsSystem.GetBool(flagRef.PlayerPref);
					break;
				case AchievementTypeEnum.Count:
					int currentValue = playerPrefsSystem.GetInt(condition.Counter);
					// Reaching the target exactly unlocks, e.g. counter 5 with target 5.
					unlocked = currentValue >= condition.Target;
					break;
				case AchievementTypeEnum.Simple:
					unlocked = playerPrefsSystem.GetBool(condition.Condition);
					break;
				default: break;
			}
			return unlocked;
		}
		
		/// <summary>
		/// Gets the achievement for a <see cref="CBDatabaseRef"/>.
		/// </summary>
		/// <returns>The achievement.</returns>
		/// <param name="entryRef">Entry reference.</param>
		public AchievementsDatabaseEntry GetAchievement(CBDatabaseRef entryRef)
		{
			return achievementDatabase.GetEntry(entryRef);
		}
		
		public void UpdateClientState()
		{
			// Only starts the request; merging happens later in onBackendStatesRetreived once the
			// handler raises its callback.
			if (backendHandler != null)
				backendHandler.RequestBackendState(onBackendStatesRetreived);
		}
		
		public void UpdateBackendState()
		{
			if (backendHandler == null)
				return;
			
			// Pushes every achievement's current local progress; the handler decides which values
			// changed enough to be sent.
			foreach (AchievementsDatabaseEntry entr in achievementDatabase)
			{
				AchievementCondition condition = entr.GetCondition();
				switch (condition.AchievementType)
				{
					case AchievementTypeEnum.Bitfield:
						AchievementBitfieldList flags = condition.Bitfields;
						// Encodes the flags in list order as '1' and '0' characters, e.g. flags
						// true, false, true become "101".
						char[] bitfield = new char[flags.Count];
						for(int flagIndex = 0; flagIndex < flags.Count; flagIndex++)
						{
							bitfield[flagIndex] = (playerPrefsSystem.GetBool(flags[flagIndex].PlayerPref)) ? '1' : '0';
						}
						backendHandler.UpdateBitfieldAchievement(entr.EntryKey.KeyID, new string(bitfield));
						break;
					case AchievementTypeEnum.Count:
						backendHandler.UpdateCountAchievement(entr.EntryKey.KeyID, playerPrefsSystem.GetInt(condition.Counter));
						break;
					case AchievementTypeEnum.Simple:
						backendHandler.UpdateSimpleAchievement(entr.EntryKey.KeyID, playerPrefsSystem.GetBool(condition.Condition));
						break;
					default: break;
				}
			}
		}

		void onBackendStatesRetreived(AAchievementBackendHandler backendHandler)
		{
			if (backendHandler == null)
				return;

			// Unsubscribed while merging so pref change events raised by the writes below, if any,
			// do not rerun the unlock check mid-merge.
			playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChanged;

			foreach (AchievementsDatabaseEntry entr in achievementDatabase)
			{
				AchievementBackendState state;
				// Only achievements with a backend id mapping are merged.
				if (this.backendHandler.GetAchievementStateByKey(entr.EntryKey.KeyID, out state))
				{
					AchievementCondition condition = entr.GetCondition();
					switch (condition.AchievementType)
					{
						case AchievementTypeEnum.Bitfield:
							AchievementBitfieldList flags = condition.Bitfields;
							for (int i = 0; i < flags.Count; i++)
							{
								bool localFlagValue = playerPrefsSystem.GetBool(flags[i].PlayerPref);
								bool distantFlagValue = false;
								// A remote bitfield shorter than the local flag list counts the
								// missing positions as unset, e.g. remote "10" with three flags
								// gives true, false, false.
								if (state.BitfieldValue.Length >= i+1)
								{
									distantFlagValue = state.BitfieldValue[i] == '1';
								}
								// OR-merge keeps a flag set if either side has it set.
								playerPrefsSystem.SetBool(flags[i].PlayerPref, localFlagValue || distantFlagValue);
							}
							break;
						case AchievementTypeEnum.Count:
							int currentValue = playerPrefsSystem.GetInt(condition.Counter);
							// Keeps the larger count, e.g. local 3 and remote 7 give 7, so
							// progress never goes down here.
							playerPrefsSystem.SetInt(condition.Counter, Mathf.Max(currentValue, state.CountValue));
							break;
						case AchievementTypeEnum.Simple:
							bool localValue = playerPrefsSystem.GetBool(condition.Condition);
							playerPrefsSystem.SetBool(condition.Condition, localValue || state.UnlockedValue);
							break;
						default: break;
					}
					
					// Marks newly met achievements unlocked without raising
					// AchievementUnlockedEvent, unlike onPlayerPrefsChanged.
					if (!playerPrefsSystem.GetBool(entr.GetUnlockedPref())
					    && isAchievementUnlocked(entr))
					{
						playerPrefsSystem.SetBool(entr.GetUnlockedPref(), true);
					}
				}
			}
			
			// Sends the merged state back so the backend also gets progress that was only local.
			UpdateBackendState();

			playerPrefsSystem.PlayerPrefsChangedEvent += onPlayerPrefsChanged;
		}
		
		void onPlayerPrefsChanged(CBDatabaseRef playerPrefRef)
		{
			bool updateNeeded = false;
			
			foreach (AchievementsDatabaseEntry entr in achievementDatabase)
			{
				CBDatabaseRef unlockedRef = entr.GetUnlockedPref();
				
				// Already unlocked achievements are skipped, so each raises the event only once
				// while its unlocked pref stays set.
				if (!playerPrefsSystem.GetBool(unlockedRef)
				    && isAchievementUnlocked(entr))
				{
					playerPrefsSystem.SetBool(unlockedRef, true);
					updateNeeded = true;
					
					throwAchievementUnlockedEvent(new CBDatabaseRef(entr.EntryKey.KeyID));
				}
			}
			
			// Saves prefs and syncs the backend once per change, however many achievements
			// unlocked together.
			if (updateNeeded)
			{
				playerPrefsSystem.SavePlayerPrefs();
				UpdateBackendState();
			}
		}
		
		void throwAchievementUnlockedEvent(CBDatabaseRef achievementRef)
		{
			if (AchievementUnlockedEvent != null)
				AchievementUnlockedEvent(achievementRef);
		}
		
	}
	
	/// <summary>
	/// Maps achievement keys to backend ids and caches the last state sent per backend id, so
	/// update calls only forward changes. Derived types implement requestData and the send methods,
	/// and call throwBackendDataRetreivedCallback once data arrives.
	/// </summary>
	public abstract class AAchievementBackendHandler : ScriptableObject
	{
		// Process Listener
		public delegate void BackendDataRetreived(AAchievementBackendHandler achievementHandler);
		private BackendDataRetreived dataRetrievedCallback;
		
		#region Configuration
		
		[System.Serializable]
		public class AchievementIDEntry
		{
			public string Key;
			public string BackendID;
		}
		
		[Header("Backend IDs")]
		[SerializeField]
		List<AchievementIDEntry> achievementIDs = null;
		
		/// <summary>
		/// Built from achievementIDs on first lookup; a duplicate key in that list makes
		/// Dictionary.Add throw.
		/// </summary>
		Dictionary<string, string> achievementIDsDict;
		#endregion

		// Remembered backend states
		Dictionary<string, AchievementBackendState> achievementStateDict;
		
		private static AchievementsDatabase _achievementsDB;
		protected static AchievementsDatabase achievementsDB
		{
			get
			{
				if (_achievementsDB == null)
				{
					_achievementsDB = CBDatabaseManager.GetDatabase<AchievementsDatabase>();
				}
				return _achievementsDB;
			}
		}
		
		protected bool getBackendID(string key, out string backendID)
		{
			if (achievementIDsDict == null)
			{
				achievementIDsDict = new Dictionary<string, string>();
				foreach (AchievementIDEntry entr in achievementIDs)
				{
					achievementIDsDict.Add(entr.Key, entr.BackendID);
				}
			}
			return achievementIDsDict.TryGetValue(key, out backendID);
		}
		
		/// <summary>
		/// Always returns true: an unknown backend id gets a new state with empty bitfield, zero
		/// count and locked, which is stored and returned.
		/// </summary>
		protected bool getAchievementState(string backendID, out AchievementBackendState backendState)
		{
			if (achievementStateDict == null)
				achievementStateDict = new Dictionary<string, AchievementBackendState>();
			
			if (!achievementStateDict.TryGetValue(backendID, out backendState))
			{
				backendState = new AchievementBackendState(backendID, string.Empty, 0, false);
				achievementStateDict.Add(backendID, backendState);
			}
			return true;
		}
		
		public bool GetAchievementStateByKey(string key, out AchievementBackendState backendState)
		{
			string backendID;
			if (getBackendID(key, out backendID))
			{
				return getAchievementState(backendID, out backendState);
			}
			else
			{
				backendState = null;
				return false;
			}
		}
		
		#region Data Request
		
		public void RequestBackendState(BackendDataRetreived dataRetrievedCallback)
		{
			// The callback is stored before requesting so a derived handler may answer
			// synchronously inside requestData.
			this.dataRetrievedCallback = dataRetrievedCallback;
			requestData();
		}
		
		protected abstract void requestData();
		#endregion

		#region Data Update
		public void UpdateBitfieldAchievement(string key, string bitfield)
		{
			string backendID;
			AchievementBackendState state;
			if (getBackendID(key, out backendID) && getAchievementState(backendID, out state))
			{
				// Sends only when the bitfield string differs from the cached one; the cache is
				// updated before sending.
				if (!string.Equals(state.BitfieldValue, bitfield))
				{
					state.BitfieldValue = bitfield;
					sendBitfieldState(backendID, bitfield, state);
				}
			}
		}
		
		public void UpdateSimpleAchievement(string key, bool unlocked)
		{
			string backendID;
			AchievementBackendState state;
			if (getBackendID(key, out backendID) && getAchievementState(backendID, out state))
			{
				// Sends at most once per backend id: only a locked cached state receiving true is
				// sent, and false never relocks it.
				if (!state.UnlockedValue && state.UnlockedValue != unlocked)
				{
					state.UnlockedValue = true;
					sendUnlockedState(backendID, state);
				}
			}
		}
		
		public void UpdateCountAchievement(string key, int count)
		{
			string backendID;
			AchievementBackendState state;
			if (getBackendID(key, out backendID) && getAchievementState(backendID, out state))
			{
				// Counts only rise, e.g. cached 7 then update 5 sends nothing, while update 9
				// sends 9.
				if (state.CountValue < count)
				{
					state.CountValue = count;
					sendCountState(backendID, count, state);
				}
			}
		}
		
		protected abstract void sendUnlockedState(string key, AchievementBackendState currentState);
		protected abstract void sendCountState(string key, int count, AchievementBackendState currentState);
		protected abstract void sendBitfieldState(string key, string bitfield, AchievementBackendState currentState);
		#endregion

		// Call when data is retreived
		protected void throwBackendDataRetreivedCallback()
		{
			// Passes this handler to the stored callback; without a prior RequestBackendState
			// nothing is called.
			if (dataRetrievedCallback != null)
				dataRetrievedCallback(this);
		}
		
	}
	
	/// <summary>
	/// Last known backend state of one achievement, with its backend id in Name.
	/// </summary>
	public class AchievementBackendState
	{
		public readonly string Name;
		public string BitfieldValue;
		public int CountValue;
		public bool UnlockedValue;
		
		public AchievementBackendState(string name, string bitField, int count, bool isUnlocked)
		{
			Name = name;
			BitfieldValue = bitField;
			CountValue = count;
			UnlockedValue = isUnlocked;
		}
		
	}
}
