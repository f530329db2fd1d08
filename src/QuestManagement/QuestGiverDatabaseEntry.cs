/*
 * A quest giver entry with a sprite and an order value; QuestSystem lists givers by ascending
 * Order.
 */
using ZalveTec.Databases;
using UnityEngine;


namespace ZalveTec.QuestManagement {
	public class QuestGiverDatabaseEntry : DatabaseEntry {
		[SerializeField]
		private Sprite sprite;

		[SerializeField]
		private int order;

		public Sprite Sprite { get { return sprite; } }
		public int Order { get { return order; } }
	}
}
