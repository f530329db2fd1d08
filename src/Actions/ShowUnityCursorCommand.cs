/*
 * Sets the visibility of the system cursor from the inspector flag.
 */
using ZalveTec.References;
using UnityEngine;

namespace ZalveTec.Actions
{
	[CBStatementTooltip("Show or Hide Unity's internal Cursor.")]
	[CBStatementMenuEntry("Settings/Show Unity Cursor")]
	public class ShowUnityCursorCommand : CBCommand
	{
		[SerializeField] bool visible;
		
		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{
			Cursor.visible = visible;
		}

		/// <summary>
		/// Skipping applies the visibility too, so the cursor ends in the intended state.
		/// </summary>
		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
