/*
 * Action parameter that reads a bool variable through the shared VariableSystem and offers it as a
 * bool or as its string form.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBActionParameterName("Bool Variable")]
	public class CBBoolVariableActionParameter : CBActionParameter, CBComponent<VariableSystem>, CBBoolActionParameter, CBStringActionParameter
	{
		[SerializeField] private CBBoolVariableData boolVariable;

		/// <summary>
		/// Shared by all instances; fetched lazily from SystemManager on first read if nobody
		/// registered it.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBBoolVariableActionParameter.variableSystem = variableSystem;
		}

		public bool GetBoolValue()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			return variableSystem.Evaluate(boolVariable);
		}

		public string GetStringValue()
		{
			return GetBoolValue().ToString();
		}

		public override string ToStringDescription()
		{
			// Describes the parameter by the variable's object name.
			return string.Format("{0}", CBObjectUtility.GetObjectName(boolVariable));
		}
	}
}
