/*
 * Condition that evaluates a bool expression and compares the result with a second bool parameter
 * using Equal or NotEqual.
 */
using UnityEngine;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Actions;

namespace ZalveTec.Expressions
{
	[CBConditionName("Expressions/Bool Expression")]
	public class CBBoolExpressionCondition : CBCondition, CBComponent<ExpressionSystem>
	{
		[SerializeField]
		CBBoolExpressionData expression;
		[SerializeField,CBBoolActionParameterAttribute]
		CBActionParameter compareTo;
		[SerializeField,CBEnumPopup(typeof(ComparisonOperatorsBoolEnum))]
		ComparisonOperatorsBoolEnum comparisonOperator;

		static ExpressionSystem expressionSystem = null;
		public void RegisterSystem (ExpressionSystem expressionSystem)
		{
			CBBoolExpressionCondition.expressionSystem = expressionSystem;
		}

		public override bool GetValue()
		{
			bool retValue = false;
			// compareTo is declared as the base parameter type. If it is null or does not
			// implement CBBoolActionParameter, the condition returns false without evaluating
			// anything.
			CBBoolActionParameter cmpTo = compareTo as CBBoolActionParameter;
			if (cmpTo != null)
			{
				if (expressionSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
				}
				bool op1 = expressionSystem.Evaluate(expression);
				bool op2 = cmpTo.GetBoolValue();
				// An operator value other than the two listed leaves the result false. For
				// example, an expression of true, compareTo of false and NotEqual gives true.
				switch(comparisonOperator)
				{
					case ComparisonOperatorsBoolEnum.Equal:
						retValue = (op1 == op2);break;
					case ComparisonOperatorsBoolEnum.NotEqual:
						retValue = (op1 != op2);break;
				}
			}

			return retValue;
		}
	}
}
