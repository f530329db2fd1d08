/*
 * Expression element that yields a bool variable's value and marks its expression dirty when that
 * variable changes. Initialize subscribes to the VariableSystem's change event and DeInitialize
 * unsubscribes, so they must be called in pairs or the handler stays attached.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Expressions;
	using ZalveTec.Nodes;
	using ZalveTec.Systems;
	using UnityEngine;

	[CBExpressionMenuEntry("Variables/Bool Variable")]
	public class CBBoolVariableElement : CBBoolElement, CBComponent<VariableSystem>
	{
		[SerializeField] private CBBoolVariableData boolVariable;

		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBBoolVariableElement.variableSystem = variableSystem;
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
			// Events carry the SavegameID of the changed variable; events for any other variable
			// are ignored.
			if (guid == this.boolVariable.SavegameID)
			{
				this.expr.SetExpressionDirty();
			}
		}

		public override bool GetValue()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			return variableSystem.Evaluate(boolVariable);
		}

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}
	}
}
