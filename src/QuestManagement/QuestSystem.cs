/*
 * Answers queries about quests by reading the quest databases on each call. Givers are listed by
 * Order. A giver's quests and a quest's unlocked log entries are filtered by reference KeyId,
 * sorted by Order, and returned with text localised through LocalisationSystem and conditions
 * evaluated by ExpressionSystem at call time. Each call returns fresh lists that don't follow
 * later changes. The component also ties the quest savegame entry's listeners to its own enable
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.QuestManagement {
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SystemManager))]
	public class QuestSystem : CBSystem {
		[Header("System Dependencies")]
		[SerializeField]
		private ExpressionSystem expressionSystem;

		[Header("Savegame Entries")]
		[SerializeField]
		private QuestSavegameEntry questData;

		/// <summary>
		/// questData must be assigned. Its listeners stay registered only while this component is
		/// enabled and are removed on disable or destroy.
		/// </summary>
		private void OnEnable( ) {
			questData.RegisterListeners();
		}

		private void OnDisable( ) {
			questData.DeregisterListeners();
		}

		private void OnDestroy( ) {
			questData.DeregisterListeners();
		}

		/// <summary>
		/// Every quest giver with its sprite, in the database's order values.
		/// </summary>
		public List<QuestGiverData> GetQuestGivers( ) {
			// OrderBy is a stable sort, so givers with equal Order keep their database order.
			return CBDatabaseManager.GetDatabase<QuestGiverDatabase>().OrderBy(giver => giver.Order)
				.Select(giver => new QuestGiverData { giverReference = new CBDatabaseRef(giver.EntryKey.KeyID), giverSprite = giver.Sprite })
				.ToList();
		}

		/// <summary>
		/// The giver's quests in order, with their localised name and whether their win condition holds.
		/// </summary>
		public List<QuestData> GetQuests( CBDatabaseRef questGiverReference ) {
			LocalisationSystem localisationSystem = SystemManager.GetSystem<LocalisationSystem>();
			// Names come back empty if LocalisationSystem has not yet run Start, and questDone
			// reflects the win condition only at the moment of the call.
			return CBDatabaseManager.GetDatabase<QuestsDatabase>().Where(quest => quest.Giver.KeyId == questGiverReference.KeyId).OrderBy(quest => quest.Order)
				.Select(quest => new QuestData { questReference = new CBDatabaseRef(quest.EntryKey.KeyID), questName = localisationSystem.GetText(quest.Name), questDone = expressionSystem.Evaluate(quest.Win) })
				.ToList();
		}

		/// <summary>
		/// The quest's log entries whose unlock condition holds, in order, with their localised text.
		/// </summary>
		public List<QuestEntryData> GetQuestEntries( CBDatabaseRef questReference ) {
			LocalisationSystem localisationSystem = SystemManager.GetSystem<LocalisationSystem>();
			return CBDatabaseManager.GetDatabase<QuestLogEntryDatabase>().Where(entry => entry.QuestRef.KeyId == questReference.KeyId && expressionSystem.Evaluate(entry.Unlock)).OrderBy(entry => entry.Order)
				.Select(entry => new QuestEntryData { questEntryReference = new CBDatabaseRef(entry.EntryKey.KeyID), entryName = localisationSystem.GetText(entry.TextRef) })
				.ToList();
		}

		#region Events

		public event QuestDelegate QuestUnlockedEvent;
		public event QuestDelegate QuestFinishedEvent;

		public event QuestDelegate QuestEntryUnlockedEvent;

		public delegate void QuestEntryDelegate( CBDatabaseRef questEntryReference );

		public delegate void QuestDelegate( CBDatabaseRef questReference );

		#endregion
	}
}
