/*
 * One quest: a reference to its name text, its giver, a win condition and a sort order.
 * QuestSystem lists a quest under the giver whose KeyId matches Giver, and marks it done while
 * WinCondition evaluates true.
 */
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Localisation;
using UnityEngine;


namespace ZalveTec.QuestManagement {
	public class QuestsDatabaseEntry : DatabaseEntry {
		[SerializeField]
		[CBDatabaseRefType(typeof(TextDatabase))]
		private CBDatabaseRef QuestName;

		[SerializeField]
		[CBDatabaseRefType(typeof(QuestGiverDatabase))]
		private CBDatabaseRef QuestGiver;

		[SerializeField]
		private CBBoolExpressionData WinCondition;

		[SerializeField]
		private int order;

		public CBDatabaseRef Name { get { return QuestName; } }
		public CBDatabaseRef Giver { get { return QuestGiver; } }
		public CBBoolExpressionData Win { get { return WinCondition; } }
		public int Order { get { return order; } }
	}
}
