/*
 * Registers a ground types database under the Screens path and menu, whose entries each carry one
 * SFXGroup.
 */
using ZalveTec.Databases;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	[CBDatabasePath("Screens", "GroundTypesDatabase")]
	[CBDatabaseMenuEntry("Screens/GroundTypes")]
	public class GroundTypesDatabase : CBDatabase<GroundTypesDatabaseEntry> { }

	public class GroundTypesDatabaseEntry : DatabaseEntry
    {
        public SFXGroup sfxGroup;
    }
}
