/*
 * A command that runs its serialized assignment once, when started.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
	[CBStatementTooltip("Sets the Value of a Parameter.")]
	[CBStatementMenuEntry("Set Parameter")]
	public class CBSetParameterCommand : CBCommand
	{
		[SerializeField] CBAssigner assignment;
		
		/// <summary>
		/// The assignment needs no scene lookups, so there is nothing to resolve.
		/// </summary>
		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{
			assignment.Execute();
		}

		/// <summary>
		/// Skipping still applies the assignment, so later statements see the new value.
		/// </summary>
		public override void SkipExecution()
		{
			//This command is fine since this is practically instant.
			StartExecution();
		}
	}
}
