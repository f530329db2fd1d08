/*
 * A condition that compares one integer player preference against an integer action parameter,
 * using an operator chosen in the inspector. The PlayerPrefsSystem is resolved lazily into a
 * static field shared by all instances, and only after the parameter's type has been checked.
 */
using UnityEngine;

using ZalveTec.Utils;
using ZalveTec.Systems;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Nodes;

namespace ZalveTec.Settings
{
	[CBConditionName ("PlayerPrefs/Int Pref")]
	public class IntPlayerPrefCondition : CBCondition, CBComponent<PlayerPrefsSystem>
	{
		[SerializeField][CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
		private CBDatabaseRef pref;
		[SerializeField][CBIntActionParameter]
		private CBActionParameter compareTo;
		[SerializeField][CBEnumPopup(typeof(ComparisonOperatorsEnum))]
		private ComparisonOperatorsEnum comparisonOperator;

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
			// If compareTo is null or is not an int parameter, the cast yields null and the
			// condition stays false without touching the system.
			CBIntActionParameter actionCompareToValue = compareTo as CBIntActionParameter;
			if (actionCompareToValue != null)
			{
				if (playerPrefsSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
				}
				int prefValue = playerPrefsSystem.GetInt(pref);
				int compareToValue = actionCompareToValue.GetIntValue();
				// Passes the pref value first and the parameter value second, together with the
				// selected operator.
				conditionValue = Int.Compare(prefValue, compareToValue, comparisonOperator);
			}
			return conditionValue;
		}
	}
}
