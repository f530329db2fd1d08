/*
 * A cutscene-end marker statement, identified only by the statement type it reports.
 */
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Actions
{
	[CBStatementTooltip("Ends a Cutscene.")]
	[CBStatementMenuEntry("Cutscene/End Cutscene")]
    public class CBEndCutsceneStatement : CBActionStatement
	{
		public sealed override CBStatementTypeEnum GetStatementType() { return CBStatementTypeEnum.EndCutscene; }
	}
}
