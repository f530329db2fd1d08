/*
 * Action parameter whose bool value comes from the ExpressionSystem evaluating a stored bool
 * expression. The same value is also offered as text.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Expressions
{
	[CBActionParameterName("Bool Expression")]
	public class CBBoolExpressionActionParameter : CBActionParameter,CBComponent<ExpressionSystem>,CBBoolActionParameter,CBStringActionParameter
	{
		[SerializeField]
		private CBBoolExpressionData expression;

		/// <summary>
		/// Static, so one system is shared by every instance. It is set through RegisterSystem or
		/// fetched from SystemManager on the first read.
		/// </summary>
		static ExpressionSystem expressionSystem = null;
		public void RegisterSystem(ExpressionSystem expressionSystem)
		{
			CBBoolExpressionActionParameter.expressionSystem = expressionSystem;
		}

		public bool GetBoolValue()
		{
			if (expressionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
			}
			return expressionSystem.Evaluate(expression);
		}

		public  string GetStringValue()
		{
			// Uses bool.ToString, so the text is "True" or "False".
			return GetBoolValue().ToString();
		}
		public override string ToStringDescription()
		{
			// The description shows the expression object's name, not its current value.
			return string.Format("{0}", CBObjectUtility.GetObjectName(expression));
		}
	}
}
