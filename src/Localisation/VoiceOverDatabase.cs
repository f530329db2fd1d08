/*
 * Database of voice-over keys that maps each key to an audio clip and a subtitle for a given
 * language. Clips are loaded from Resources at "Localisation/Speech/<language key name>/<entry key
 * name>", either synchronously or as a ResourceRequest. Subtitles come from per-language
 * LocalisedTextList assets under this database's own path. These are cached in a dictionary built
 * on the first GetSubtitle call.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Databases;

namespace ZalveTec.Localisation
{
	[CBDatabasePath("Localisation", "VoiceOver", "VoiceOverDatabase")]
	[CBDatabaseMenuEntry("Localisation/VoiceOver")]
	public class VoiceOverDatabase : CBDatabase<VoiceOverDatabaseEntry>,
		DatabaseChangedListener<LanguageDatabase>,
		DatabaseChangedListener<VoiceOverDatabase>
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
					textListDictionary.Add(language.EntryKey.KeyID, loadTextList(language.EntryKey.KeyID));
				}
			}
		}

		private static LocalisedTextList loadTextList(string languageId)
		{
			string path = string.Format("{0}/{1}", CBDatabaseManager.GetDatabasePath(typeof(VoiceOverDatabase)), languageId);
			return Resources.Load<LocalisedTextList>(path);
		}

		public AudioClip GetVoice(CBDatabaseRef languageReference, CBDatabaseRef entryReference)
		{
			LanguageDatabaseEntry languageEntry = languageDatabase.GetEntry(languageReference);
			VoiceOverDatabaseEntry entry = GetEntry(entryReference);

			// The path uses key names rather than ids, so renaming a language or an entry changes
			// it. For example, names "English" and "Intro" give Localisation/Speech/English/Intro.
			string path = string.Format("Localisation/Speech/{0}/{1}", languageEntry.EntryKey.KeyName, entry.EntryKey.KeyName);

			return Resources.Load<AudioClip>(path);
		}

		public ResourceRequest GetVoiceAsync(CBDatabaseRef languageReference, CBDatabaseRef entryReference)
		{
			LanguageDatabaseEntry languageEntry = languageDatabase.GetEntry(languageReference);
			VoiceOverDatabaseEntry entry = GetEntry(entryReference);

			string path = string.Format("Localisation/Speech/{0}/{1}", languageEntry.EntryKey.KeyName, entry.EntryKey.KeyName);

			// Returns before the clip has loaded. Callers read the clip from the request's asset
			// once the request completes.
			return Resources.LoadAsync<AudioClip>(path);
		}

		public string GetSubtitle(CBDatabaseRef languageReference, CBDatabaseRef entryReference)
		{
			buildTextListDictionary();

			LocalisedTextList textList;
			// The null check covers a language whose subtitle asset was missing when the
			// dictionary was built, so that case returns an empty string.
			if (textListDictionary.TryGetValue(languageReference.KeyId, out textList) && textList != null) {
				return textList.GetText(entryReference.KeyId);
			}
			return string.Empty;
		}
	}
}
