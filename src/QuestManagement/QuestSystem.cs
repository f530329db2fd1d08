using System.Collections.Generic;
using ZalveTec.Databases;
using ZalveTec.Expressions;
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
		/// The savegame entry follows this component's enabled state, so its listeners run only
		/// while the system is active.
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
		/// These queries currently return null, so callers must handle a null list.
		/// </summary>
		public List<QuestGiverData> GetQuestGivers( ) {
			return null;
		}

		public List<QuestData> GetQuests( CBDatabaseRef questGiverReference ) {
			return null;
		}

		public List<QuestEntryData> GetQuestEntries( CBDatabaseRef questReference ) {
			return null;
		}

		#region Events

		public event QuestDelegate QuestUnlockedEvent;
		public event QuestDelegate QuestFinishedEvent;

		public event QuestDelegate QuestEntryUnlockedEvent;

		/// <summary>
		/// QuestEntryUnlockedEvent uses QuestDelegate, so this delegate type is not used yet.
		/// </summary>
		public delegate void QuestEntryDelegate( CBDatabaseRef questEntryReference );

		public delegate void QuestDelegate( CBDatabaseRef questReference );

		#endregion
	}
}
