/*
 * Action parameter that reads a float variable through the shared VariableSystem and offers it as
 * a float or as its string form.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Actions;
	using ZalveTec.Systems;
	using ZalveTec.Utils;
	using UnityEngine;

	[CBActionParameterName("Float Variable")]
	public class CBFloatVariableActionParameter : CBActionParameter, CBComponent<VariableSystem>, CBFloatActionParameter, CBStringActionParameter
	{
		[SerializeField] private CBFloatVariableData floatVariable;

		/// <summary>
		/// Shared by all instances; fetched lazily from SystemManager on first read if nobody
		/// registered it.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBFloatVariableActionParameter.variableSystem = variableSystem;
		}

		public float GetFloatValue()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			return variableSystem.Evaluate(floatVariable);
		}

		public string GetStringValue()
		{
			// Uses float.ToString, so the text follows the current culture's number format.
			return GetFloatValue().ToString();
		}

		public override string ToStringDescription()
		{
			return string.Format("{0}", CBObjectUtility.GetObjectName(floatVariable));
		}
	}
}
