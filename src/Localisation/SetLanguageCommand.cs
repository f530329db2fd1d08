/*
 * Command that switches the localisation system's text language to a chosen LanguageDatabase
 * entry. Skipping runs it as well, so the language is set either way.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Localisation {
	[CBStatementMenuEntry("Localisation/Set Language")]
	public class SetLanguageCommand : CBCommand,CBComponent<LocalisationSystem> {

		#region exposed
		[CBDatabaseRefType(typeof(LanguageDatabase))]
		public CBDatabaseRef languageRef;
		#endregion
		/// <summary>
		/// This field is static, so all instances share one system reference. StartExecution
		/// fetches it from SystemManager the first time it is null.
		/// </summary>
		private static LocalisationSystem localisationSystem;

		public void RegisterSystem(LocalisationSystem localisationSystem)
		{
			SetLanguageCommand.localisationSystem = localisationSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			
		}

		public override void StartExecution()
		{
			if (localisationSystem == null) {
				RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
			}
			localisationSystem.SetTextLanguage(languageRef);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
