/*
 * A string expression node whose value is the localised text for a TextDatabase key. The lookup
 * goes through a LocalisationSystem held in a static field that all instances share.
 */
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Localisation {
	[CBExpressionMenuEntry("Localisation/Localised Text")]
	public class LocalisedTextElement : CBStringElement, CBComponent<LocalisationSystem> {

		private static LocalisationSystem localisationSystem;

		#region exposed

		[SerializeField]
		[CBDatabaseRefType(typeof(TextDatabase))]
		private CBDatabaseRef textRef;

		#endregion

		public void RegisterSystem(LocalisationSystem localisationSystem)
		{
			LocalisedTextElement.localisationSystem = localisationSystem;
		}

		public override string GetValue()
		{
			// The system is fetched lazily on first evaluation. Because the field is static, one
			// RegisterSystem call sets it for every instance.
			if (localisationSystem == null) {
				RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
			}
			return localisationSystem.GetText(textRef);
		}

		[CBNodeOutput]
		public CBStringElement Output()
		{
			return this;
		}
	}
}
