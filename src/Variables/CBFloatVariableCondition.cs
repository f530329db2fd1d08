/*
 * Condition that compares a float variable, read through the shared VariableSystem, with a float
 * action parameter using the operator chosen in the inspector.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBConditionName("Variables/Float Variable")]
	public class CBFloatVariableCondition : CBCondition, CBComponent<VariableSystem>
	{
		[SerializeField] private CBFloatVariableData variable;
		[CBFloatActionParameter]
		[SerializeField] private CBActionParameter compareTo;
		[SerializeField]
		[CBEnumPopup(typeof(ComparisonOperatorsEnum))]
		private ComparisonOperatorsEnum comparisonOperator;

		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBFloatVariableCondition.variableSystem = variableSystem;
		}

		public override bool GetValue()
		{
			// Result stays false when compareTo is missing or not a float parameter; the system
			// lookup happens only after that check.
			bool compareResult = false;
			CBFloatActionParameter compValue = compareTo as CBFloatActionParameter;
			if (compValue != null)
			{
				if (variableSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<VariableSystem>());
				}

				float evaluateValue = variableSystem.Evaluate(variable);
				float compValueFloat = compValue.GetFloatValue();
				// Float.Compare decides the operator's meaning, with the variable's value as the
				// first operand.
				compareResult = Float.Compare(evaluateValue, compValueFloat, comparisonOperator);
			}

			return compareResult;
		}
	}
}
