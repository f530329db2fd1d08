using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Starts a conditional block in an action, evaluated by its Condition
    /// </summary>
    [CBStatementMenuEntry("If/If")]
	public sealed class CBIfStatement : CBActionStatement
	{
		public CBCondition Condition;

		public sealed override CBStatementTypeEnum GetStatementType() { return CBStatementTypeEnum.If; }

		/// <summary>
		/// Throws if no condition is assigned.
		/// </summary>
		public bool GetValue() { return Condition.GetValue(); }
    }
}
