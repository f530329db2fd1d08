/*
 * A platform entry that adds nothing to DatabaseEntry; only its key is used.
 */
using ZalveTec.Databases;


namespace ZalveTec.Platforms {
	public class PlatformsDatabaseEntry : DatabaseEntry { }
}
