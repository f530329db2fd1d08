/*
 * Chooses the text and voice-over languages and serves localised text, subtitles and voice clips
 * in them. Awake fetches the language, text and voice-over databases. Start either matches the
 * device's system language against the language database and stores the result in player prefs,
 * or, when the custom-languages pref is on, applies the stored choices. After that, languages
 * change through SetTextLanguage and SetVOLanguage or through player-pref changes heard in
 * onPlayerPrefsChanged, and each real change raises the matching language-changed event. The
 * lookup methods pass the current language reference to the text or voice-over database.
 */
using ZalveTec.Databases;
using ZalveTec.Settings;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;


namespace ZalveTec.Localisation {
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SystemManager))]

	public class LocalisationSystem : CBSystem {
		/// <summary>
		/// Returned by getLanguageRef when no language entry matches both the system language and
		/// the wanted types.
		/// </summary>
		[SerializeField]
		[CBDatabaseRefType(typeof(LanguageDatabase))]
		private CBDatabaseRef DefaultLanguage;

		/// <summary>
		/// Player-pref keys: a bool that selects the stored languages over the system language, and
		/// two strings that hold language KeyIds.
		/// </summary>
		[Space]
		[SerializeField]
		[CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
		private CBDatabaseRef useCustomLanguagesSettingRef;

		[SerializeField]
		[CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
		private CBDatabaseRef textLanguageSettingRef;

		[SerializeField]
		[CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
		private CBDatabaseRef voLanguageSettingRef;

		[Header("System Dependencies")]
		[SerializeField]
		private PlayerPrefsSystem playerPrefsSystem;

		private LanguageDatabase languageDB;
		private TextDatabase textDB;
		private VoiceOverDatabase voiceOverDB;

		/// <summary>
		/// Both are null until Start or a pref change sets them, and they are compared by KeyId, so
		/// setting an equal reference raises no event.
		/// </summary>
		private CBDatabaseRef textLanguage;
		private CBDatabaseRef voLanguage;

		
		// Use this for initialization
		private void Awake( ) {
			languageDB = CBDatabaseManager.GetDatabase<LanguageDatabase>();
			textDB = CBDatabaseManager.GetDatabase<TextDatabase>();
			voiceOverDB = CBDatabaseManager.GetDatabase<VoiceOverDatabase>();
		}

		private void Start( ) {
			if ( !playerPrefsSystem.GetBool(useCustomLanguagesSettingRef) ) {
				SystemLanguage systemLanguage = Application.systemLanguage;
				// Text may use TextOnly or TextAndVoice entries, but voice-over may only use
				// TextAndVoice ones. For example, a system language listed only as TextOnly
				// becomes the text language while voice falls back to DefaultLanguage.
				SetTextLanguage(getLanguageRef(systemLanguage, new System.Collections.Generic.List<int> {(int) LanguageTypeEnum.TextOnly, (int) LanguageTypeEnum.TextAndVoice}));

				systemLanguage = Application.systemLanguage;
				SetVOLanguage(getLanguageRef(systemLanguage, new System.Collections.Generic.List<int> {(int) LanguageTypeEnum.TextAndVoice }));

				// Storing the picked KeyIds means that if the custom flag is later turned on,
				// onPlayerPrefsChanged reads these values.
				playerPrefsSystem.SetString(textLanguageSettingRef, textLanguage.KeyId);
				playerPrefsSystem.SetString(voLanguageSettingRef, voLanguage.KeyId);
			}
			else {
				// Passing the custom flag's own key gets past the handler's key filter, so the
				// stored languages are applied right away.
				onPlayerPrefsChanged(useCustomLanguagesSettingRef);
			}
			
		}

		/// <summary>
		/// OnEnable runs before Start, so playerPrefsSystem must already be assigned here. The
		/// extra unsubscribe in OnDestroy is a no-op in C# if the handler was already removed.
		/// </summary>
		private void OnEnable( ) {
			playerPrefsSystem.PlayerPrefsChangedEvent += onPlayerPrefsChanged;
		}

		private void OnDisable( ) {
			playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChanged;
		}

		private void OnDestroy( ) {
			playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChanged;
		}

		/// <summary>
		/// Returns the first entry, in database enumeration order, whose LanguageID equals the
		/// system language and whose type is in languageType, a list of enum values cast to int. If
		/// nothing matches, it returns the DefaultLanguage field itself.
		/// </summary>
		private CBDatabaseRef getLanguageRef( SystemLanguage systemLanguageID, System.Collections.Generic.List<int> languageType ) {
			foreach ( LanguageDatabaseEntry entry in languageDB ) {
				if ( entry.LanguageID == systemLanguageID && languageType.Contains((int) entry.LanguageType)) {
					return new CBDatabaseRef(entry.EntryKey.KeyID);
				}
			}

			return DefaultLanguage;
		}



		/// <summary>
		/// Raises TextLanguageChangedEvent only on the first assignment or when the KeyId differs;
		/// setting the same language again is silent.
		/// </summary>
		public void SetTextLanguage( CBDatabaseRef languageRef ) {
			if ( textLanguage == null || textLanguage.KeyId != languageRef.KeyId ) {
				textLanguage = languageRef;
				throwTextLanguageChangedEvent(textLanguage);
			}
		}

		public void SetVOLanguage( CBDatabaseRef languageRef ) {
			if ( voLanguage == null || voLanguage.KeyId != languageRef.KeyId ) {
				voLanguage = languageRef;
				throwVOLanguageChangedEvent(voLanguage);
			}
		}

		/// <summary>
		/// Builds a new list from the database on every call before filtering, so changing the
		/// result does not touch the database's own collection.
		/// </summary>
		public System.Collections.Generic.List<LanguageDatabaseEntry> GetTextLanguages( ) {
			return new System.Collections.Generic.List<LanguageDatabaseEntry>(languageDB).FindAll(( d ) => d.LanguageType == LanguageTypeEnum.TextAndVoice || d.LanguageType == LanguageTypeEnum.TextOnly);
		}

		public System.Collections.Generic.List<LanguageDatabaseEntry> GetVOLanguages( ) {
			return new System.Collections.Generic.List<LanguageDatabaseEntry>(languageDB).FindAll(( d ) => d.LanguageType == LanguageTypeEnum.TextAndVoice);
		}

		public AudioClip GetVoice( CBDatabaseRef voReference ) {
			return voiceOverDB.GetVoice(voLanguage, voReference);
		}

		public ResourceRequest GetVoiceAsync( CBDatabaseRef voReference ) {
			return voiceOverDB.GetVoiceAsync(voLanguage, voReference);
		}

		/// <summary>
		/// Subtitles follow the text language, not the voice-over language.
		/// </summary>
		public string GetSubtitle( CBDatabaseRef voReference ) {
			return voiceOverDB.GetSubtitle(textLanguage, voReference);
		}

		/// <summary>
		/// Gives an empty string until Start has chosen the text language; the change event then
		/// lets labels enabled before it update.
		/// </summary>
		public string GetText( CBDatabaseRef textReference ) {
			return textLanguage == null ? string.Empty : textDB.GetText(textLanguage, textReference);
		}

		/// <summary>
		/// Returns early for any key other than the three language prefs. If the custom flag is off
		/// nothing is applied. Voice-over is set before text, so its event fires first.
		/// </summary>
		private void onPlayerPrefsChanged( CBDatabaseRef playerPrefRef ) {
			if (useCustomLanguagesSettingRef.KeyId != playerPrefRef.KeyId && voLanguageSettingRef.KeyId != playerPrefRef.KeyId && textLanguageSettingRef.KeyId != playerPrefRef.KeyId) return;
			if ( playerPrefsSystem.GetBool(useCustomLanguagesSettingRef) ) {
				CBDatabaseRef voge = new CBDatabaseRef(playerPrefsSystem.GetString(voLanguageSettingRef));
				SetVOLanguage(voge);

				CBDatabaseRef textge = new CBDatabaseRef(playerPrefsSystem.GetString(textLanguageSettingRef));
				SetTextLanguage(textge);
			}
		}

		public event LanguageChangedDelegate TextLanguageChangedEvent;
		public event LanguageChangedDelegate VOLanguageChangedEvent;
		public delegate void LanguageChangedDelegate( CBDatabaseRef languageReference );

		/// <summary>
		/// An event with no subscribers is null, so the check prevents a NullReferenceException.
		/// </summary>
		private void throwTextLanguageChangedEvent( CBDatabaseRef languageReference ) {
			if ( TextLanguageChangedEvent != null ) {
				TextLanguageChangedEvent.Invoke(languageReference);
			}
		}

		private void throwVOLanguageChangedEvent( CBDatabaseRef languageReference ) {
			if ( VOLanguageChangedEvent != null ) {
				VOLanguageChangedEvent.Invoke(languageReference);
			}
		}
	}
}
