/*
 * Serializable handle to one int variable for reading and writing it through the shared
 * VariableSystem.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Systems;
	using System;
	using UnityEngine;

	[Serializable]
	public class CBIntVariableLink : CBComponent<VariableSystem>
	{
		[SerializeField] private CBIntVariableData variableData;

		/// <summary>
		/// Shared across all links; filled from SystemManager on first use.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem variableSystem)
		{
			CBIntVariableLink.variableSystem = variableSystem;
		}

		public int GetValue()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			// An unassigned variable asset throws VariableDataMissingException before the system
			// is used; SetValue checks the same way.
			if (variableData == null)
			{
				throw new VariableDataMissingException();
			}

			return variableSystem.Evaluate(variableData);
		}

		public void SetValue(int value)
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			if (variableData == null)
			{
				throw new VariableDataMissingException();
			}

			variableSystem.Set(variableData, value);
		}
	}
}
