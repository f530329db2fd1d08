/*
 * Action parameter whose int value comes from the ExpressionSystem evaluating a stored int
 * expression. The same value is also offered as text.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Expressions
{
	[CBActionParameterName("Int Expression")]
	public class CBIntExpressionActionParameter : CBActionParameter,CBComponent<ExpressionSystem>,CBIntActionParameter,CBStringActionParameter
	{
		[SerializeField]
		private CBIntExpressionData expression;

		/// <summary>
		/// Static and shared by all instances. It is filled through RegisterSystem or fetched
		/// lazily from SystemManager.
		/// </summary>
		static ExpressionSystem expressionSystem = null;
		public void RegisterSystem(ExpressionSystem expressionSystem)
		{
			CBIntExpressionActionParameter.expressionSystem = expressionSystem;
		}

		public int GetIntValue()
		{
			if (expressionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
			}
			return expressionSystem.Evaluate(expression);
		}

		public  string GetStringValue()
		{
			// The evaluated int as decimal text, e.g. -42 becomes "-42".
			return GetIntValue().ToString();
		}
		public override string ToStringDescription()
		{
			// The description shows the expression's name, not its value.
			return string.Format("{0}", CBObjectUtility.GetObjectName(expression));
		}
	}
}
