/*
 * Command that points a scene LocalisedUIText at another text key and refreshes it immediately.
 * Skipping does the same.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Databases;
namespace ZalveTec.Localisation
{
	[CBStatementMenuEntry("Localisation/Set Localized UI Text")]
	public class SetLocalisedUIText : CBCommand
	{
		[SerializeField]
		private ExposedReference<LocalisedUIText> uIText;
		private LocalisedUIText resolvedUIText;

		#region exposed
		[SerializeField]
		[CBDatabaseRefType(typeof(TextDatabase))]
		private CBDatabaseRef key;
		#endregion

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			// StartExecution relies on this call having resolved the reference beforehand.
			resolvedUIText = uIText.Resolve(resolver);
		}

		public override void StartExecution()
		{
			resolvedUIText.Key = key;
			resolvedUIText.UpdateText();
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
