/*
 * Declares the knowledge database and its entry type, with no fields beyond those of
 * DatabaseEntry.
 */
using ZalveTec.Databases;

namespace ZalveTec.AI
{
    [CBDatabasePath("Knowledge", "KnowledgeDatabase")]
    [CBDatabaseMenuEntry("Knowledge/Knowledge")]
    public class KnowledgeDatabase : CBDatabase<KnowledgeDatabaseEntry> { }

    public class KnowledgeDatabaseEntry : DatabaseEntry { }
}
