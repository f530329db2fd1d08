/*
 * Entry type for VoiceOverDatabase that adds nothing to DatabaseEntry.
 */
using ZalveTec.Databases;

namespace ZalveTec.Localisation
{
	public class VoiceOverDatabaseEntry : DatabaseEntry
	{
	}
}
