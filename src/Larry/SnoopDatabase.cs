/*
 * A database of SnoopDatabaseEntry records, listed under the Snoops path and menu.
 */
using ZalveTec.Databases;

namespace ZalveTec.Larry {
    [CBDatabasePath("Snoops", "SnoopDatabase"), CBDatabaseMenuEntry("Snoops")]
    public class SnoopDatabase : CBDatabase<SnoopDatabaseEntry> { }

    
}
