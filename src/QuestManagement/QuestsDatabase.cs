/*
 * A database asset of quests, which QuestSystem filters by giver.
 */
using ZalveTec.Databases;


namespace ZalveTec.QuestManagement {
	[CBDatabasePath("QuestManagement", "QuestsDatabase")]
	[CBDatabaseMenuEntry("Quests/Quests")]
	public class QuestsDatabase : CBDatabase<QuestsDatabaseEntry> { }
}
