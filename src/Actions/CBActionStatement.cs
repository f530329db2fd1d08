using System;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Base class for all Action Statements (Commands, Comments, If, End If, ...)
    /// </summary>
    public abstract class CBActionStatement : ScriptableObject
    {
		/// <summary>
		/// A turned-off statement stays in the list but is reported to the runner as off.
		/// </summary>
		[SerializeField] protected bool turnOff;

        public abstract CBStatementTypeEnum GetStatementType();

		public bool IsTurnedOff() { return turnOff; }
	}
}
