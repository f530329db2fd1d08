/*
 * Condition that compares an int variable, read through the shared VariableSystem, with an int
 * action parameter using the operator chosen in the inspector.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBConditionName("Variables/Int Variable")]
	public class CBIntVariableCondition : CBCondition, CBComponent<VariableSystem>
	{
		[SerializeField] private CBIntVariableData variable;
		[CBIntActionParameter]
		[SerializeField] private CBActionParameter compareTo;
		[SerializeField]
		[CBEnumPopup(typeof(ComparisonOperatorsEnum))]
		private ComparisonOperatorsEnum comparisonOperator;

		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBIntVariableCondition.variableSystem = variableSystem;
		}

		public override bool GetValue()
		{
			// Stays false when compareTo is missing or not an int parameter, whatever the
			// operator.
			bool compareResult = false;
			CBIntActionParameter compValue = compareTo as CBIntActionParameter;
			if (compValue != null)
			{
				if (variableSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<VariableSystem>());
				}

				int evaluateValue = variableSystem.Evaluate(variable);
				int compValueInt = compValue.GetIntValue();
				// Int.Compare decides the operator's meaning, with the variable's value as the
				// first operand.
				compareResult = Int.Compare(evaluateValue, compValueInt, comparisonOperator);
			}

			return compareResult;
		}
	}
}
