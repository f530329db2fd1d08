/*
 * Condition that evaluates a float expression and compares it with a float parameter using the
 * selected operator.
 */
using UnityEngine;
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Actions;

namespace ZalveTec.Expressions
{
	[CBConditionName("Expressions/Float Expression")]
	public class CBFloatExpressionCondition : CBCondition, CBComponent<ExpressionSystem>
	{
		[SerializeField]
		CBFloatExpressionData expression;
		[SerializeField,CBFloatActionParameterAttribute]
		CBActionParameter compareTo;
		[SerializeField,CBEnumPopup(typeof(ComparisonOperatorsEnum))]
		ComparisonOperatorsEnum comparisonOperator;

		static ExpressionSystem expressionSystem = null;
		public void RegisterSystem (ExpressionSystem expressionSystem)
		{
			CBFloatExpressionCondition.expressionSystem = expressionSystem;
		}

		public override bool GetValue()
		{
			bool retValue = false;
			// If compareTo is null or does not implement CBFloatActionParameter, the condition
			// returns false and nothing is evaluated.
			CBFloatActionParameter cmpTo = compareTo as CBFloatActionParameter;
			if (cmpTo != null)
			{
				if (expressionSystem == null)
				{
					// The system is fetched only on the first comparison. It is then kept in the
					// static field and shared with every instance of this condition.
					RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
				}
				float op1 = expressionSystem.Evaluate(expression);
				float op2 = cmpTo.GetFloatValue();
				// Float.Compare receives both operands and the selected operator and decides the
				// result.
				retValue = Float.Compare(op1, op2, comparisonOperator);
			}

			return retValue;
		}
	}
}
