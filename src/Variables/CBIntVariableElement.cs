/*
 * Expression element that yields an int variable's value and marks its expression dirty when that
 * variable changes. Initialize subscribes to the change event and DeInitialize removes the same
 * handler, so each Initialize needs a matching DeInitialize.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Expressions;
	using ZalveTec.Nodes;
	using ZalveTec.Systems;
	using UnityEngine;

	[CBExpressionMenuEntry("Variables/Int Variable")]
	public class CBIntVariableElement : CBIntElement, CBComponent<VariableSystem>
	{
		[SerializeField] private CBIntVariableData intVariable;

		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem valueSystem)
		{
			CBIntVariableElement.variableSystem = valueSystem;
		}

		public override void Initialize()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			variableSystem.VariableChangedEvent += this.onVariableChanged;
		}

		public override void DeInitialize()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			variableSystem.VariableChangedEvent -= this.onVariableChanged;
		}

		private void onVariableChanged(string guid)
		{
			// Only events carrying this variable's SavegameID mark the expression dirty; others
			// are ignored.
			if (guid == this.intVariable.SavegameID)
			{
				this.expr.SetExpressionDirty();
			}
		}

		public override int GetValue()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			// Reads the current value on each call rather than caching it.
			return variableSystem.Evaluate(intVariable); ;
		}

		[CBNodeOutput]
		public CBIntElement Output()
		{
			return this;
		}
	}
}
