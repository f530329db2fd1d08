/*
 * Connects the achievement system to Steam user stats. requestData registers handlers for the
 * stats-received and stats-stored events, then asks Steam for the current stats. When stats
 * arrive, every database entry whose backend ID and state lookups both succeed is filled from
 * Steam according to its condition type, and then the base class is told that backend data is
 * ready. Outgoing updates set a stat or achievement and immediately ask Steam to store the stats;
 * the store result is only logged.
 */
using System;
using Steamworks;
using UnityEngine;
using ZalveTec.Services;

namespace ZalveTec.Steam {
	[CreateAssetMenu(fileName="Steam AchievementBackendHandler", menuName="ZalveTec/Services/Steam AchievementBackendHandler")]
	public class SteamAchievementBackendHandler : AAchievementBackendHandler {
		private Callback<UserStatsReceived_t> _statsReceivedCallback;
		private Callback<UserStatsStored_t> _statsStoresCallback;

		private void onStatsReceived(UserStatsReceived_t result) {
			if (result.m_eResult == EResult.k_EResultOK) {
				Debug.Log("[STEAM] Stats received...");
				foreach(AchievementsDatabaseEntry entry in achievementsDB) {
					string backendKey = null;
					AchievementBackendState state;
					if ( getBackendID(entry.EntryKey.KeyID, out backendKey) &&
					     getAchievementState(backendKey, out state)
					   ) {
							AchievementCondition condition = entry.GetCondition();
	
							// GetStat and GetAchievement write straight into the state's fields
							// through out.
							switch(condition.AchievementType) {
							case AchievementTypeEnum.Count:
								SteamUserStats.GetStat(backendKey, out state.CountValue);
								break;
							case AchievementTypeEnum.Simple:
								SteamUserStats.GetAchievement(backendKey, out state.UnlockedValue);
								break;
							case AchievementTypeEnum.Bitfield:
								bool unlocked = false;
								SteamUserStats.GetAchievement(backendKey, out unlocked);
								char c = unlocked ? '1' : '0';
								// Steam gives one unlocked flag, so every bit gets the same value:
								// unlocked with 3 bitfields gives "111", locked gives "000".
								state.BitfieldValue = new string(c, condition.Bitfields.Count);
								break;
							}

							Debug.Log(string.Format("[STEAM] Received achievement ({0}) data from steam [Unlocked: {1}, Count: {2}, Bitfield: {3}]", 
							                    entry.EntryKey.KeyName, 
							                    state.UnlockedValue, 
							                    state.CountValue, 
							                    state.BitfieldValue));
					}
				}

				// Raised only on success, after every entry has been read.
				throwBackendDataRetreivedCallback();
			} else {
				Debug.LogError(string.Format("[STEAM] Couldn't receive stats... [Result: {0}]", result.m_eResult));
			}
		}

		private void onStatsStored(UserStatsStored_t result) {
			if (result.m_eResult == EResult.k_EResultOK) {
				Debug.Log("[STEAM] Stats stored...");
			} else {
				Debug.LogError(string.Format("[STEAM] Couldn't store stats... [Result: {0}]", result.m_eResult));
			}
		}

		protected override void requestData() {
			Debug.Log("[STEAM] Request stats...");

			// Handlers are created on the first request only, so repeated requests do not register
			// them twice.
			if (_statsReceivedCallback == null) {
				_statsReceivedCallback = Callback<UserStatsReceived_t>.Create(onStatsReceived);
			}

			if (_statsStoresCallback == null) {
				_statsStoresCallback = Callback<UserStatsStored_t>.Create(onStatsStored);
			}

			SteamUserStats.RequestCurrentStats();
		}

		protected override void sendBitfieldState(string key, string bitfield, AchievementBackendState currentState) {
			bool unlocked = true;

			// Partial progress is never sent: "110" sends nothing, while "111" unlocks. An empty
			// string leaves unlocked true.
			for(int i=0; i < bitfield.Length; i++) {
				if (bitfield[i] != '1') {
					unlocked = false;
					break;
				}
			}

			if (unlocked) {
				sendUnlockedState(key, currentState);
			}
		}

		protected override void sendCountState(string key, int count, AchievementBackendState currentState) {
			SteamUserStats.SetStat(key, count);
			// The store result comes back through onStatsStored.
			SteamUserStats.StoreStats();
			Debug.Log(string.Format("[STEAM] Sending stat... [Key: {0}, Count: {1}]", key, count));
		}

		protected override void sendUnlockedState(string key, AchievementBackendState currentState) {
			SteamUserStats.SetAchievement(key);
			SteamUserStats.StoreStats();
			Debug.Log(string.Format("[STEAM] Sending unlocked achievement... [Key: {0}]", key));
		}
	}
}
