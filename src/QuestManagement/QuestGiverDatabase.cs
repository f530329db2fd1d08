/*
 * A database asset of quest givers, referenced by quests through their Giver field.
 */
using ZalveTec.Databases;


namespace ZalveTec.QuestManagement {
	[CBDatabasePath("QuestManagement", "QuestGiverDatabase")]
	[CBDatabaseMenuEntry("Quests/Quest Givers")]
	public class QuestGiverDatabase : CBDatabase<QuestGiverDatabaseEntry> { }
}
