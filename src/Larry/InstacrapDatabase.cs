/*
 * Database type whose entries are InstacrapDatabaseEntry records, exposed through the path and
 * menu attributes.
 */
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[CBDatabasePath("Instacrap", "InstacrapDatabase")]
	[CBDatabaseMenuEntry("Instacrap/InstacrapDatabase")]
	public class InstacrapDatabase : CBDatabase<InstacrapDatabaseEntry>
  {
	}
}
