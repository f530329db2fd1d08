/*
 * Serializable handle to one bool variable for reading and writing it through the shared
 * VariableSystem.
 */
namespace ZalveTec.Variables
{
	using ZalveTec.Systems;
	using System;
	using UnityEngine;

	[Serializable]
	public class CBBoolVariableLink : CBComponent<VariableSystem>
	{
		[SerializeField] private CBBoolVariableData variableData;

		/// <summary>
		/// Shared across all links; filled from SystemManager on first use.
		/// </summary>
		private static VariableSystem variableSystem;

		public void RegisterSystem(VariableSystem System)
		{
			variableSystem = System;
		}

		public bool GetValue()
		{
			if (variableSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			// An unassigned variable asset throws VariableDataMissingException instead of reaching
			// the system; SetValue checks the same way.
			if (variableData == null)
			{
				throw new VariableDataMissingException();
			}

			return variableSystem.Evaluate(variableData);
		}

		public void SetValue(bool value)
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
