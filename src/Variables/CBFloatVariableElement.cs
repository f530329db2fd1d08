/*
 * Expression element that yields a float variable's value, read on each GetValue call through the
 * shared VariableSystem.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Expressions;
	using ZalveTec.Nodes;
	using ZalveTec.Systems;
	using UnityEngine;

	[CBExpressionMenuEntry("Variables/Float Variable")]
	public class CBFloatVariableElement : CBFloatElement, CBComponent<VariableSystem>
	{
		[SerializeField] private CBFloatVariableData floatVariable;

		/// <summary>
		/// Static and looked up lazily from SystemManager the first time GetValue runs.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBFloatVariableElement.variableSystem = variableSystem;
		}

		[CBNodeOutput]
		public CBFloatElement Output()
		{
			return this;
		}

		public override float GetValue()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			return variableSystem.Evaluate(floatVariable); ;
		}
	}
}
