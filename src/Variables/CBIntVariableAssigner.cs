/*
 * Assigner that writes an int variable with the value of an int action parameter when executed.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBAssignerName("Int Variable")]
	public class CBIntVariableAssigner : CBAssigner, CBComponent<VariableSystem>
	{
		[SerializeField] private CBIntVariableData intVariable;
		[CBIntActionParameter]
		[SerializeField] private CBActionParameter setTo;

		/// <summary>
		/// Shared by all instances.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBIntVariableAssigner.variableSystem = variableSystem;
		}

		public override void Execute()
		{
			// If setTo is unset or not an int parameter, nothing is written and the system is
			// never looked up.
			CBIntActionParameter intParam = setTo as CBIntActionParameter;
			if (intParam != null)
			{
				if (variableSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<VariableSystem>());
				}

				variableSystem.Set(intVariable, intParam.GetIntValue());
			}
		}
	}
}
