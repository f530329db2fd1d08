/*
 * Condition that evaluates an int expression and compares it with an int parameter using the
 * selected operator.
 */
using UnityEngine;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Actions;

namespace ZalveTec.Expressions
{
	[CBConditionName("Expressions/Int Expression")]
	public class CBIntExpressionCondition : CBCondition, CBComponent<ExpressionSystem>
	{
		[SerializeField]
		CBIntExpressionData expression;
		[SerializeField,CBIntActionParameterAttribute]
		CBActionParameter compareTo;
		[SerializeField,CBEnumPopup(typeof(ComparisonOperatorsEnum))]
		ComparisonOperatorsEnum comparisonOperator;

		static ExpressionSystem expressionSystem = null;
		public void RegisterSystem (ExpressionSystem expressionSystem)
		{
			CBIntExpressionCondition.expressionSystem = expressionSystem;
		}

		public override bool GetValue()
		{
			bool retValue = false;
			// If compareTo is null or does not implement CBIntActionParameter, the condition
			// returns false and nothing is evaluated.
			CBIntActionParameter cmpTo = compareTo as CBIntActionParameter;
			if (cmpTo != null)
			{
				if (expressionSystem == null)
				{
					// The system is fetched only once and kept in the static field shared by every
					// instance.
					RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
				}
				int op1 = expressionSystem.Evaluate(expression);
				int op2 = cmpTo.GetIntValue();
				// Int.Compare applies the selected operator to the two operands.
				retValue = Int.Compare(op1,op2,comparisonOperator);
			}

			return retValue;
		}
	}
}
