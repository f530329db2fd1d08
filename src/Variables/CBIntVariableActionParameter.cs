/*
 * Action parameter that reads an int variable through the shared VariableSystem and offers it as
 * an int or as its string form.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBActionParameterName("Int Variable")]
	public class CBIntVariableActionParameter : CBActionParameter, CBComponent<VariableSystem>, CBIntActionParameter, CBStringActionParameter
	{
		[SerializeField] private CBIntVariableData intVariable;

		/// <summary>
		/// Shared by all instances; fetched lazily from SystemManager on first read if nobody
		/// registered it.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBIntVariableActionParameter.variableSystem = variableSystem;
		}

		public int GetIntValue()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			return variableSystem.Evaluate(intVariable);
		}

		public string GetStringValue()
		{
			return GetIntValue().ToString();
		}

		public override string ToStringDescription()
		{
			// Names the parameter after the variable object.
			return string.Format("{0}", CBObjectUtility.GetObjectName(intVariable));
		}
	}
}
