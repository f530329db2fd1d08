/*
 * Condition that tests whether PiSystem currently reports Enable and compares that against a bool
 * parameter using the chosen comparison operator.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBConditionName("Larry/Pi/Pi Enabled")]
	public class PiEnabledCondition : CBCondition, CBComponent<PiSystem>
	{
		[SerializeField][CBBoolActionParameter] private CBActionParameter compareTo = default(CBActionParameter);
		[SerializeField][CBEnumPopup(typeof(ComparisonOperatorsBoolEnum))] private ComparisonOperatorsBoolEnum comparisonOperator = default(ComparisonOperatorsBoolEnum);
		private static PiSystem piSystem;

		public void RegisterSystem(PiSystem piSystem)
		{
			PiEnabledCondition.piSystem = piSystem;
		}

		public override bool GetValue()
		{
			bool result = false;

			CBBoolActionParameter valueB = compareTo as CBBoolActionParameter;

			// If compareTo is not a bool parameter, nothing is compared and the condition is
			// false.
			if(valueB != null)
			{
				if(piSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<PiSystem>());
				}

				// Only Enable maps to true. Every other state, Disable included, maps to false
				// before the comparison.
				bool cvalueA = (piSystem.GetEnabledState() == EnableStateEnum.Enable);
				bool cvalueB = valueB.GetBoolValue();
					
				result = Bool.Compare(cvalueA, cvalueB, comparisonOperator);
			}

			return result;
		}
	}
}
