/*
 * Database of Unter location entries, registered under the Unter path and menu so location
 * references can point into it.
 */
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
    [CBDatabasePath("Unter", "UnterLocationsDatabase")]
    [CBDatabaseMenuEntry("Unter/UnterLocations")]
    public class UnterLocationsDatabase : CBDatabase<UnterLocationsDatabaseEntry>
    {
    }
}
