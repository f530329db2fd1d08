/*
 * Action parameter whose float value comes from the ExpressionSystem evaluating a stored float
 * expression. The same value is also offered as text.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Expressions
{
	[CBActionParameterName("Float Expression")]
	public class CBFloatExpressionActionParameter : CBActionParameter,CBComponent<ExpressionSystem>,CBFloatActionParameter,CBStringActionParameter
	{
		[SerializeField]
		private CBFloatExpressionData expression;

		/// <summary>
		/// Static and shared by all instances. It is filled through RegisterSystem or fetched
		/// lazily from SystemManager.
		/// </summary>
		static ExpressionSystem expressionSystem = null;
		public void RegisterSystem(ExpressionSystem expressionSystem)
		{
			CBFloatExpressionActionParameter.expressionSystem = expressionSystem;
		}

		public float GetFloatValue()
		{
			if (expressionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
			}
			return expressionSystem.Evaluate(expression);
		}

		public  string GetStringValue()
		{
			// float.ToString follows the current culture, so 1.5 can print as "1,5" on some
			// machines.
			return GetFloatValue().ToString();
		}
		public override string ToStringDescription()
		{
			// The description shows the expression's name, not its value.
			return string.Format("{0}", CBObjectUtility.GetObjectName(expression));
		}
	}
}
