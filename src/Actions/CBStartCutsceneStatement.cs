/*
 * Marks the start of a cutscene and records whether the player may skip it.
 */
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Actions
{
	[CBStatementTooltip("Starts a Cutscene.")]
	[CBStatementMenuEntry("Cutscene/Start Cutscene")]
	public class CBStartCutsceneStatement : CBActionStatement
	{
		[SerializeField] private bool isSkippable;

		/// <summary>
		/// Read-only view of the inspector flag.
		/// </summary>
		public bool IsSkippable => isSkippable;

		public sealed override CBStatementTypeEnum GetStatementType() { return CBStatementTypeEnum.StartCutscene; }
	}
}
