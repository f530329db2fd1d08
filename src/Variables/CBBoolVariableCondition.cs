/*
 * Condition that compares a bool variable, read through the shared VariableSystem, with a bool
 * action parameter using Equal or NotEqual.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBConditionName("Variables/Bool Variable")]
	public class CBBoolVariableCondition : CBCondition, CBComponent<VariableSystem>
	{
		[SerializeField] private CBBoolVariableData variable;
		[CBBoolActionParameter]
		[SerializeField] private CBActionParameter compareTo;
		[SerializeField]
		[CBEnumPopup(typeof(ComparisonOperatorsBoolEnum))]
		private ComparisonOperatorsBoolEnum comparisonOperator;

		/// <summary>
		/// Static, so every condition shares one system reference.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBBoolVariableCondition.variableSystem = variableSystem;
		}

		public override bool GetValue()
		{
			// Stays false when compareTo is missing or not a bool parameter, and for any operator
			// value other than Equal and NotEqual.
			bool compareResult = false;
			CBBoolActionParameter compValue = compareTo as CBBoolActionParameter;
			if (compValue != null)
			{
				if (variableSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<VariableSystem>());
				}

				bool evaluateValue = variableSystem.Evaluate(variable);
				bool compValueBool = compValue.GetBoolValue();
				// Example: variable true and compareTo false give false for Equal and true for
				// NotEqual.
				switch (comparisonOperator)
				{
					case ComparisonOperatorsBoolEnum.Equal:
						compareResult = (evaluateValue == compValueBool);
						break;

					case ComparisonOperatorsBoolEnum.NotEqual:
						compareResult = (evaluateValue != compValueBool);
						break;
				}
			}

			return compareResult;
		}
	}
}
