/*
 * Typed database of LanguageDatabaseEntry items, tagged with Localisation path and menu
 * attributes.
 */
using ZalveTec.Databases;

namespace ZalveTec.Localisation {
	[CBDatabasePath("Localisation", "Languages", "LanguagesDatabase")]
	[CBDatabaseMenuEntry("Localisation/Languages")]
	public class LanguageDatabase : CBDatabase<LanguageDatabaseEntry> {
	}
}
