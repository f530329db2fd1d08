/*
 * A database of inventory entries, registered under the given storage path and menu name.
 */
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    [CBDatabasePath("Inventories", "InventoriesDatabase")]
    [CBDatabaseMenuEntry("Inventories")]
    public class InventoryDatabase : CBDatabase<InventoryDatabaseEntry>
    {
    }
}
