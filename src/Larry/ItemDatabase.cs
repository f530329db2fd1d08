/*
 * A database of item entries, registered under its storage path and menu name.
 */
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    [CBDatabasePath("Items", "ItemDatabase")]
    [CBDatabaseMenuEntry("Items")]
    public class ItemDatabase : CBDatabase<ItemDatabaseEntry> 
    {
    }
}
