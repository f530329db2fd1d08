/*
 * Plain records that QuestSystem returns: a giver with its sprite, a quest with its localised name
 * and done flag, and a log entry with its localised text.
 */
using ZalveTec.Databases;
using UnityEngine;


namespace ZalveTec.QuestManagement {
	public class QuestGiverData {
		public CBDatabaseRef giverReference;
		public Sprite giverSprite;
	}

	public class QuestData {
		public CBDatabaseRef questReference;
		public string questName;
		public bool questDone;
	}

	public class QuestEntryData {
		public CBDatabaseRef questEntryReference;
		public string entryName;
	}
}
