/*
 * Assigner that writes a float variable with the value of a float action parameter when executed.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBAssignerName("Float Variable")]
	public class CBFloatVariableAssigner : CBAssigner, CBComponent<VariableSystem>
	{
		[SerializeField] private CBFloatVariableData floatVariable;
		[CBFloatActionParameter]
		[SerializeField] private CBActionParameter setTo;

		/// <summary>
		/// One system reference shared by all instances.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBFloatVariableAssigner.variableSystem = variableSystem;
		}

		public override void Execute()
		{
			// If setTo is unset or not a float parameter, Execute writes nothing and leaves the
			// variable unchanged.
			CBFloatActionParameter floatParam = setTo as CBFloatActionParameter;
			if (floatParam != null)
			{
				if (variableSystem == null)
				{
					RegisterSystem(SystemManager.GetSystem<VariableSystem>());
				}

				variableSystem.Set(floatVariable, floatParam.GetFloatValue());
			}
		}
	}
}
