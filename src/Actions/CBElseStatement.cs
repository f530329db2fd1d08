using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Marks the Else branch of an If statement in an action
    /// </summary>
    [CBStatementMenuEntry("If/Else")]
    public sealed class CBElseStatement : CBActionStatement
	{
		/// <summary>
		/// Marks where the false branch of the nearest open If begins.
		/// </summary>
		public sealed override CBStatementTypeEnum GetStatementType() { return CBStatementTypeEnum.Else; }
    }
}
