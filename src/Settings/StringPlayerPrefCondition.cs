/*
 * A condition that tests one string player preference for equality or inequality against a string
 * action parameter. The PlayerPrefsSystem is looked up lazily into a static field shared by all
 * instances, and only when the parameter has the right type.
 */
using System;
using UnityEngine;

using ZalveTec.Utils;
using ZalveTec.Systems;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Nodes;

namespace ZalveTec.Settings
{
	[CBConditionName ("PlayerPrefs/String Pref")]
	public class StringPlayerPrefCondition : CBCondition, CBComponent<PlayerPrefsSystem>
	{
		[SerializeField][CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
		private CBDatabaseRef pref;
		[SerializeField][CBStringActionParameter]
		private CBActionParameter compareTo;
		[SerializeField][CBEnumPopup(typeof(ComparisonOperatorsBoolEnum))]
		private ComparisonOperatorsBoolEnum comparisonOperator;

		#region Variables (runtime)

		private static PlayerPrefsSystem playerPrefsSystem;

		#endregion Variables (runtime)

		#region Registration
		
		public void RegisterSystem(PlayerPrefsSystem System)
		{
			playerPrefsSystem = System;
		}
		
		#endregion Registration
		
		public override bool GetValue()
		{
			bool conditionValue = false;
			// A null parameter or one of another type makes the cast give null, so the condition
			// returns false.
			CBStringActionParameter actionCompareToValue = compareTo as CBStringActionParameter;
			if (actionCompareToValue != null)
			{
				if (playerPrefsSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
				}
				string prefValue = playerPrefsSystem.GetString(pref);
				string compareToValue = actionCompareToValue.GetStringValue();
				// C# string == compares by value: a pref of "a" against "a" gives true for Equal
				// and false for NotEqual. Any other operator value leaves the result false.
				switch (comparisonOperator)
				{
					case ComparisonOperatorsBoolEnum.Equal: conditionValue = (prefValue == compareToValue); break;
					case ComparisonOperatorsBoolEnum.NotEqual: conditionValue = (prefValue != compareToValue); break;
				}
			}
			return conditionValue;
		}
	}
}
