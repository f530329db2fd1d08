/*
 * Assigner that writes a bool variable with the value of another bool action parameter when
 * executed.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBAssignerName("Bool Variable")]
	public class CBBoolVariableAssigner : CBAssigner, CBComponent<VariableSystem>
	{
		[SerializeField] private CBBoolVariableData boolVariable;
		[CBBoolActionParameter]
		[SerializeField] private CBActionParameter setTo;

		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBBoolVariableAssigner.variableSystem = variableSystem;
		}

		public override void Execute()
		{
			// If setTo is unset or not a bool parameter, Execute does nothing; the system is only
			// looked up when a value will be written.
			CBBoolActionParameter boolParam = setTo as CBBoolActionParameter;
			if (boolParam != null)
			{
				if (variableSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<VariableSystem>());
				}

				variableSystem.Set(boolVariable, boolParam.GetBoolValue());
			}
		}
	}
}
