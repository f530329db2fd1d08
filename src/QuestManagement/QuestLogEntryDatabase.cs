/*
 * A database asset of quest log entries, each pointing at its quest in QuestsDatabase.
 */
using ZalveTec.Databases;


namespace ZalveTec.QuestManagement {
	[CBDatabasePath("QuestManagement", "QuestLogEntryDatabase")]
	[CBDatabaseMenuEntry("Quests/Quest Log Entries")]
	public class QuestLogEntryDatabase : CBDatabase<QuestLogEntryDatabaseEntry> { }
}
