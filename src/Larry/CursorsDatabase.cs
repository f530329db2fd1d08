/*
 * Database of cursor entries, with its asset path and editor menu entry.
 */
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[CBDatabasePath("Cursors", "CursorsDatabase")]
	[CBDatabaseMenuEntry("Cursors")]
	public class CursorsDatabase : CBDatabase<CursorsDatabaseEntry> {}
}
