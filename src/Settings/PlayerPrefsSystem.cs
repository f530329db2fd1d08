/*
 * Keeps an in-memory table of preference values keyed by database key id, fills it from the
 * PlayerPrefsDatabase in Awake, and syncs it with Unity's PlayerPrefs storage on demand.
 * LoadPlayerPrefs reads the stored values at most once, SavePlayerPrefs writes every entry back
 * and flushes, and the typed getters and setters all go through GetVariant and SetVariant. Loading
 * a stored key and every successful SetVariant raise PlayerPrefsChangedEvent with a ref to that
 * key. Awake must run before any other member, since they all use the database and table it
 * builds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Nodes;

namespace ZalveTec.Settings
{
	[DisallowMultipleComponent][RequireComponent(typeof(SystemManager))]
	public class PlayerPrefsSystem : CBSystem
	{
		public delegate void PlayerPrefsChangedDelegate(CBDatabaseRef playerPrefRef);
		public event PlayerPrefsChangedDelegate PlayerPrefsChangedEvent;

		#region Variables (inspector)

		/// <summary>
		/// Set the first time LoadPlayerPrefs runs and never cleared, so later calls do nothing.
		/// </summary>
		[Header("RunTime Data")]
		[SerializeField][ReadOnly]
		private bool playerPrefsLoaded = false;

		#endregion Variables (inspector)

		#region Variables (runtime)

		private PlayerPrefsDatabase prefsDB;
		private Dictionary<string, Variant> playerPrefsDict;

		#endregion Variables (runtime)

		#region Functionality

		private void Awake()
		{
			prefsDB = CBDatabaseManager.GetDatabase<PlayerPrefsDatabase>();

			playerPrefsDict = new Dictionary<string, Variant>();
			foreach (PlayerPrefsDatabaseEntry dbEntry in prefsDB)
			{
				// Dictionary.Add throws on a duplicate key, so every entry's key id must be
				// unique.
				playerPrefsDict.Add(dbEntry.EntryKey.KeyID, new Variant(dbEntry.GetVariantValue()));
			}
		}

		public void LoadPlayerPrefs()
		{
			if (!playerPrefsLoaded)
			{
				playerPrefsLoaded = true;
				foreach (PlayerPrefsDatabaseEntry dbEntry in prefsDB)
				{
					string keyId = dbEntry.EntryKey.KeyID;
					// A key missing from storage keeps the database value from Awake and raises no
					// event.
					if (PlayerPrefs.HasKey(keyId))
					{
						Variant dbEntryValue = dbEntry.GetVariantValue();
		
						// The database entry's type, not the stored data, picks which PlayerPrefs
						// getter reads the key.
						switch (dbEntryValue.ValueType)
						{
							// Bools are stored as ints: 0 reads as false and any other number,
							// such as 1 or 5, reads as true.
							case VariantTypeEnum.Bool: playerPrefsDict[keyId].BoolValue = (0 == PlayerPrefs.GetInt(keyId))? false : true; break;
							case VariantTypeEnum.Float: playerPrefsDict[keyId].FloatValue = PlayerPrefs.GetFloat(keyId); break;
							case VariantTypeEnum.Int: playerPrefsDict[keyId].IntValue = PlayerPrefs.GetInt(keyId); break;
							case VariantTypeEnum.String: playerPrefsDict[keyId].StringValue = PlayerPrefs.GetString(keyId); break;
						}
						// The ref carries only the key id, which is the field that listeners such
						// as CBExecuteOnPlayerPrefChange compare.
						throwPrefChangedEvent(new CBDatabaseRef() { KeyId = keyId });
					}
				}
			}
		}

		public void SavePlayerPrefs()
		{
			foreach (PlayerPrefsDatabaseEntry dbEntry in prefsDB)
			{
				string keyId = dbEntry.EntryKey.KeyID;

				// The switch below uses the in-memory value's type, so a bool true is written as 1
				// and false as 0.
				Variant playerPrefValue = playerPrefsDict[keyId];
				
				switch (playerPrefValue.ValueType)
				{
					case VariantTypeEnum.Bool: PlayerPrefs.SetInt(keyId, (playerPrefValue.boolValue == true? 1 : 0)); break;
					case VariantTypeEnum.Float: PlayerPrefs.SetFloat(keyId, playerPrefValue.floatValue); break;
					case VariantTypeEnum.Int: PlayerPrefs.SetInt(keyId, playerPrefValue.intValue); break;
					case VariantTypeEnum.String: PlayerPrefs.SetString(keyId, playerPrefValue.stringValue); break;
				}
			}
			// PlayerPrefs.Save flushes all the keys set above to persistent storage in one call.
			PlayerPrefs.Save();
		}
																																
		public bool GetBool(CBDatabaseRef entryRef)
		{
			return GetVariant(entryRef).boolValue;
		}

		public void SetBool(CBDatabaseRef entryRef, bool value)
		{
			SetVariant(entryRef, new Variant(value));
		}

		public float GetFloat(CBDatabaseRef entryRef)
		{
			return GetVariant(entryRef).floatValue;
		}

		public void SetFloat(CBDatabaseRef entryRef, float value)
		{
			SetVariant(entryRef, new Variant(value));
		}

		public int GetInt(CBDatabaseRef entryRef)
		{
			return GetVariant(entryRef).intValue;
		}

		public void SetInt(CBDatabaseRef entryRef, int value)
		{
			SetVariant(entryRef, new Variant(value));
		}
		
		public string GetString(CBDatabaseRef entryRef)
		{
			return GetVariant(entryRef).stringValue;
		}

		public void SetString(CBDatabaseRef entryRef, string value)
		{
			SetVariant(entryRef, new Variant(value));
		}

		public Variant GetVariant(CBDatabaseRef entryRef)
		{
			PlayerPrefsDatabaseEntry dbEntry = prefsDB.GetEntry(entryRef);
			// The ref must name an existing entry; its key id then indexes the table that Awake
			// built.
			return playerPrefsDict[dbEntry.EntryKey.KeyID];
		}

		public void SetVariant(CBDatabaseRef entryRef, Variant value)
		{
			PlayerPrefsDatabaseEntry dbEntry = prefsDB.GetEntry(entryRef);
			// An unknown ref is ignored and raises no event.
			if (dbEntry != null)
			{
				string keyId = dbEntry.EntryKey.KeyID;
								
				// Only the field that matches the incoming value's type is written; a value of any
				// other type changes nothing but still raises the event.
				switch (value.ValueType)
				{
					case VariantTypeEnum.Bool: playerPrefsDict[keyId].boolValue = value.boolValue; break;
					case VariantTypeEnum.Float: playerPrefsDict[keyId].floatValue = value.floatValue; break;
					case VariantTypeEnum.Int: playerPrefsDict[keyId].intValue = value.intValue; break;
					case VariantTypeEnum.String: playerPrefsDict[keyId].stringValue = value.stringValue; break;
				}
				throwPrefChangedEvent(entryRef);
			}
		}
		
		[ContextMenu("Clear All PlayerPrefs")]
		private void clearPlayerPrefs()
		{
			// After DeleteAll no key exists in storage, so LoadPlayerPrefs changes no value, and
			// SavePlayerPrefs then writes the current in-memory values back.
			PlayerPrefs.DeleteAll();
			LoadPlayerPrefs();
			SavePlayerPrefs();
		}

		private void throwPrefChangedEvent(CBDatabaseRef playerPrefRef)
		{
			// Invoking an event that has no subscribers would throw a NullReferenceException, so
			// the event is checked first.
			if (PlayerPrefsChangedEvent != null)
			{
				PlayerPrefsChangedEvent(playerPrefRef);
			}
		}
		
		#endregion Functionality
	}
}
