using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Marks the end of an If statement in an action
    /// </summary>
    [CBStatementMenuEntry("If/End If")]
    public sealed class CBEndIfStatement : CBActionStatement
	{
		/// <summary>
		/// Closes the nearest open If block.
		/// </summary>
		public sealed override CBStatementTypeEnum GetStatementType() { return CBStatementTypeEnum.EndIf; }
    }
}
