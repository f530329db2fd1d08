/*
 * Holds an inspector-edited list of display names, each paired with a player-pref reference, and
 * answers lookups by name or by index. Awake fetches the PlayerPrefsSystem from SystemManager, and
 * GetLanguageCode reads the pref through it, so Awake or RegisterSystem has to run first. All
 * three lookups return false with -1 or an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Settings;
using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.Localisation
{
	public class LanguageLabelList : MonoBehaviour,CBComponent<PlayerPrefsSystem>
	{
		private PlayerPrefsSystem playerPrefsSystem;

		[Serializable]
		public class LanguageListEntry
		{
			public string LanguageName;
			[CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
			public CBDatabaseRef LanguagePlayerPref;
		}

		[Header("Languages")]
		public List<LanguageListEntry> Languages = new List<LanguageListEntry>();

		public void RegisterSystem(PlayerPrefsSystem System)
		{
			// Only the first registered system is kept, and later calls are ignored.
			if (playerPrefsSystem == null) {
				playerPrefsSystem = System;
			}
		}

		private void Awake()
		{
			RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
		}

		public bool GetLanguageIndex(String languageName, out int index)
		{
			int listSize = Languages.Count;
			// This is a linear search with exact string equality that returns the first match, so
			// a duplicate name hides any later entries.
			for (int i = 0; i < listSize; i++) {
				if (Languages[i].LanguageName == languageName) {
					index = i;
					return true;
				}
			}
			index = -1;
			return false;
		}

		public bool GetLanguageCode(int index, out String languageCode)
		{
			if (index >= 0 && index < Languages.Count) {
				LanguageListEntry language = Languages[index];
				languageCode = playerPrefsSystem.GetString(language.LanguagePlayerPref);
				return true;
			}
			languageCode = String.Empty;
			return false;
		}

		public bool GetLanguage(int index, out String languageName)
		{
			if (index >= 0 && index < Languages.Count) {
				LanguageListEntry language = Languages[index];
				languageName = language.LanguageName;
				return true;
			}
			languageName = String.Empty;
			return false;
		}
	}
}
