/*
 * A database entry that holds a Unity SystemLanguage and a language type, both set in the
 * inspector and exposed through read-only properties.
 */
using UnityEngine;
using ZalveTec.Databases;

namespace ZalveTec.Localisation {
	public class LanguageDatabaseEntry : DatabaseEntry {
		#region exposed

		[SerializeField]
		private SystemLanguage languageID;

		[SerializeField]
		private LanguageTypeEnum languageType;

		#endregion

		#region public properties

		public SystemLanguage LanguageID {
			get {
				return languageID;
			}
		}

		public LanguageTypeEnum LanguageType {
			get {
				return languageType;
			}
		}

		#endregion
	}
}
