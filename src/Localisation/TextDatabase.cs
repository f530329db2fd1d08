/*
 * Database of text keys that also serves localised strings. For each LanguageDatabase entry it
 * loads a LocalisedTextList asset from Resources at "<text database path>/<language KeyID>" and
 * keeps it in a dictionary keyed by that KeyID. Strings are then looked up by the entry's KeyId.
 * The dictionary is built on the first GetText call and reused afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Databases;

namespace ZalveTec.Localisation
{
	[CBDatabasePath("Localisation", "Text", "TextDatabase")]
	[CBDatabaseMenuEntry("Localisation/Text")]
	public class TextDatabase : CBDatabase<TextDatabaseEntry>,
		DatabaseChangedListener<LanguageDatabase>,
		DatabaseChangedListener<TextDatabase>
	{
		private Dictionary<string, LocalisedTextList> textListDictionary;
		private static LanguageDatabase _languageDatabase;

		private static LanguageDatabase languageDatabase {
			get {
				if (_languageDatabase == null) {
					_languageDatabase = CBDatabaseManager.GetDatabase<LanguageDatabase>();
				}
				return _languageDatabase;
			}

		}

		private void buildTextListDictionary()
		{
			if (textListDictionary == null) {
				textListDictionary = new Dictionary<string, LocalisedTextList>();
				foreach (LanguageDatabaseEntry language in languageDatabase) {
					// Add throws on a duplicate language KeyID, and a missing asset is stored as
					// null.
					textListDictionary.Add(language.EntryKey.KeyID, loadTextList(language.EntryKey.KeyID));
				}
			}
		}

		private static LocalisedTextList loadTextList(string languageId)
		{
			string path = string.Format("{0}/{1}", CBDatabaseManager.GetDatabasePath(typeof(TextDatabase)), languageId);
			return Resources.Load<LocalisedTextList>(path);
		}

		public string GetText(CBDatabaseRef languageReference, CBDatabaseRef entryReference)
		{
			buildTextListDictionary();

			LocalisedTextList textList;
			// An unknown language KeyId yields string.Empty.
			if (textListDictionary.TryGetValue(languageReference.KeyId, out textList)) {
				return textList.GetText(entryReference.KeyId);
			}
			return string.Empty;
		}
	}
}
