/*
 * Entry type for TextDatabase that adds nothing to DatabaseEntry.
 */
using ZalveTec.Databases;

namespace ZalveTec.Localisation
{
	public class TextDatabaseEntry : DatabaseEntry
	{
	}
}
