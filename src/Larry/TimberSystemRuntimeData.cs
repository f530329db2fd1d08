/*
 * Serializable Timber state saved as one savegame entry: the enabled flag, the matched and
 * unlocked profile IDs, and the swipe shuffle position.
 */
using System;
using System.Collections.Generic;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	[Serializable()]
	public class TimberSystemRuntimeData
	{
		public EnableStateEnum Enabled;
        public List<String> MatchedProfiles;
		public List<String> UnlockedProfiles;

		public int[] ShuffledProfileIndices;
		public int ShuffledProfileIndex;

		public int Score;

		public TimberSystemRuntimeData()
        {
			Enabled = EnableStateEnum.Disable;
            UnlockedProfiles = new List<String>();
            MatchedProfiles = new List<String>();
			// An empty order array makes the first swipe request build a new shuffle.
			ShuffledProfileIndices = new int[0];
			Score = 0;
		}
    }
}
