/*
 * One log line of a quest: the quest it belongs to, the text to show, a sort order and an unlock
 * condition. QuestSystem lists an entry only under its own quest, only while the unlock condition
 * evaluates true, and sorted by Order.
 */
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Localisation;
using UnityEngine;


namespace ZalveTec.QuestManagement {
	public class QuestLogEntryDatabaseEntry : DatabaseEntry {
		[SerializeField]
		[CBDatabaseRefType(typeof(QuestsDatabase))]
		private CBDatabaseRef Quest;


		[SerializeField]
		[CBDatabaseRefType(typeof(TextDatabase))]
		private CBDatabaseRef Text;

		[SerializeField]
		private int order;

		[SerializeField]
		private CBBoolExpressionData UnlockCondition;

		public CBDatabaseRef QuestRef { get { return Quest; } }
		public CBDatabaseRef TextRef { get { return Text; } }
		public int Order { get { return order; } }
		public CBBoolExpressionData Unlock { get { return UnlockCondition; } }
	}
}
