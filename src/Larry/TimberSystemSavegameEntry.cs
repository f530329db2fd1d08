/*
 * Loads Timber's shared state lazily from the savegame under savegameID and serves the swipe order
 * and profile lists to TimberSystem. GetSwipeProfile walks a shuffled order over the unlocked list
 * and reshuffles when the position runs past its end. MatchProfile and UnlockProfile clear that
 * order whenever they change the unlocked list, so the next request reshuffles for the new list.
 * Loading or unloading a savegame drops the cached state so getEntry reads it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Savegame;

namespace ZalveTec.Larry
{
	[CreateAssetMenu(fileName = "TimberSystemSavegameEntry", menuName = "Larry/Savegames/TimberSystemSavegameEntry")]
	public class TimberSystemSavegameEntry : ASavegameEntry
	{
		[SerializeField]
		[UniqueIdentifier]
		private String savegameID;

        private TimberSystemRuntimeData entry;
        private TimberSystemRuntimeData getEntry()
        {
            if (entry == null)
            {
                entry = new TimberSystemRuntimeData();
                if (savegameSystem.SavegameEntryExists(savegameID))
                {
                    savegameSystem.GetSavegameData(savegameID, entry);
                }
            }
			return entry;
		}

		public bool GetSwipeProfile(out String profileID)
		{
			TimberSystemRuntimeData entry = getEntry();

			if (entry.UnlockedProfiles.Count >= 1)
			{
                int[] prevIndices = entry.ShuffledProfileIndices;
                // A single profile is returned directly, and the order and position are left
                // untouched.
                if (entry.UnlockedProfiles.Count == 1)
				{
                    profileID = entry.UnlockedProfiles[0];
                    return true;
                }

                // Example with three unlocked profiles: with the position at 3 and an order of
                // length 3, a new order is made. If it comes back as [1,2,0] and the old order
                // ended in 1, the position starts at 1 so the same profile is not shown twice in a
                // row. This branch needs two or more profiles, so position 1 is in range.
                int newIndex = entry.ShuffledProfileIndex;
				if (prevIndices.Length <= newIndex)
				{
					int index = 0;

					int[] newIndices = new int[entry.UnlockedProfiles.Count];
                    ArrayUtilities.FillRange(newIndices);
                    ArrayUtilities.Shuffle(newIndices);
					if (prevIndices.Length > 0 && newIndices[0] == prevIndices[prevIndices.Length - 1])
					{
						index = 1;
					}

					entry.ShuffledProfileIndices = newIndices;
					entry.ShuffledProfileIndex = index;
				}

				int profileIndex = entry.ShuffledProfileIndices[entry.ShuffledProfileIndex];
				profileID = entry.UnlockedProfiles[profileIndex];
				return true;
			}
			profileID = String.Empty;
			return false;
		}

		/// <summary>
		/// Moves the position before reading, so each call advances one step and running past the
		/// end triggers the reshuffle.
		/// </summary>
		public bool GetNextSwipeProfile(out String profileID)
		{
			TimberSystemRuntimeData entry = getEntry();
			entry.ShuffledProfileIndex++;
			return GetSwipeProfile(out profileID);
		}

		/// <summary>
		/// Returns the stored list itself, so callers see later changes to it.
		/// </summary>
		public List<String> GetMatchedProfiles()
		{
			TimberSystemRuntimeData entry = getEntry();
			return entry.MatchedProfiles;
		}

        public List<String> GetUnlockedProfile()
        {
            TimberSystemRuntimeData entry = getEntry();
            return entry.UnlockedProfiles;
        }

        public void MatchProfile(string profileID)
		{
			TimberSystemRuntimeData entry = getEntry();
			if (!entry.MatchedProfiles.Contains(profileID))
			{
				if (entry.UnlockedProfiles.Remove(profileID))
				{
					entry.ShuffledProfileIndex = 0;
					entry.ShuffledProfileIndices = new int[0];
				}

				entry.MatchedProfiles.Add(profileID);
			}
		}

		/// <summary>
		/// New unlocks go to the front of the list; profiles that are already unlocked or matched
		/// are ignored.
		/// </summary>
		public void UnlockProfile(String profileID)
		{
			TimberSystemRuntimeData entry = getEntry();

			if (!entry.UnlockedProfiles.Contains(profileID) && !entry.MatchedProfiles.Contains(profileID))
			{
				entry.ShuffledProfileIndex = 0;
				entry.ShuffledProfileIndices = new int[0];

                entry.UnlockedProfiles.Insert(0, profileID);
            }
		}

		public void SetTimberEnabled(EnableStateEnum state)
		{
			TimberSystemRuntimeData entry = getEntry();
			entry.Enabled = state;
		}

		public EnableStateEnum GetTimberEnabled()
		{
			TimberSystemRuntimeData entry = getEntry();
			return entry.Enabled;
		}

		protected override void onSaveSavegame()
		{
			// If the data was never accessed, it is loaded first so the stored state is kept.
			savegameSystem.UpdateSavegameData(savegameID, getEntry());
        }

		protected override void onLoadSavegame()
		{
            entry = null;
		}

		protected override void onUnloadSavegameData()
		{
			entry = null;
        }
	}
	// End of Namespace
}
