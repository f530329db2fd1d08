/*
 * A database asset of platform entries, located and listed by its attributes.
 */
using ZalveTec.Databases;


namespace ZalveTec.Platforms {
	[CBDatabasePath("Platforms", "Platforms", "PlatformsDatabase")]
	[CBDatabaseMenuEntry("Platforms/Platforms")]
	public class PlatformsDatabase : CBDatabase<PlatformsDatabaseEntry> { }
}
