/*
 * A savegame entry asset for quest data that can be created from the asset menu. Its load, save
 * and unload hooks have empty bodies, so no quest state is read or written by them.
 */
using ZalveTec.Savegame;
using UnityEngine;


namespace ZalveTec.QuestManagement {
	[CreateAssetMenu(fileName = "QuestSavegameEntry", menuName = "ZalveTec/Savegames/QuestSavegameEntry")]
	public class QuestSavegameEntry : ASavegameEntry {
		private static QuestGiverDatabase _questGiverDatabase;

		private static QuestLogEntryDatabase _questLogEntryDatabase;
		private static QuestsDatabase _questDatabase;

		protected override void onLoadSavegame() { }

		protected override void onSaveSavegame() { }

		protected override void onUnloadSavegameData() { }
	}
}
