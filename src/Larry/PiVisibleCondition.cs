/*
 * Condition that tests whether PiSystem's in-memory visibility is Show and compares that against a
 * bool parameter using the chosen comparison operator.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBConditionName("Larry/Pi/Pi Visible")]
	public class PiVisibleCondition : CBCondition, CBComponent<PiSystem>
	{
		[SerializeField][CBBoolActionParameter] private CBActionParameter compareTo = default(CBActionParameter);
		[SerializeField][CBEnumPopup(typeof(ComparisonOperatorsBoolEnum))] private ComparisonOperatorsBoolEnum comparisonOperator = default(ComparisonOperatorsBoolEnum);
		private static PiSystem piSystem;

		public void RegisterSystem(PiSystem piSystem)
		{
			PiVisibleCondition.piSystem = piSystem;
		}

		public override bool GetValue()
		{
			bool result = false;

			CBBoolActionParameter valueB = compareTo as CBBoolActionParameter;

			// When compareTo is not a bool parameter, the comparison is skipped and the condition
			// is false.
			if(valueB != null)
			{
				if(piSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<PiSystem>());
				}

				// This reads the visibility last set through SetPiVisibilityState. Before any such
				// call it is Hide, which gives false.
				bool cvalueA = (piSystem.GetPiVisibilityState() == VisibilityStateEnum.Show);
				bool cvalueB = valueB.GetBoolValue();
					
				result = Bool.Compare(cvalueA, cvalueB, comparisonOperator);
			}

			return result;
		}
	}
}
