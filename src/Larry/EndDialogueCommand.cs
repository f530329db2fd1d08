/*
 * Dialogue command that ends the current dialogue through DialogueSystem; skipping it runs the
 * same call, so the dialogue ends either way.
 */
using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Dialogue/End Dialogue")]
	public class EndDialogueCommand : CBCommand, CBComponent<DialogueSystem>
	{
		#region Sytem dependencies
		/// <summary>
		/// Shared by all instances; looked up on first execution if nothing registered it.
		/// </summary>
		private static DialogueSystem dialogueSystem;
		#endregion

		#region System Registration
		public void RegisterSystem(DialogueSystem dialogueSystem)
		{
			EndDialogueCommand.dialogueSystem = dialogueSystem;
		}
		#endregion

		#region Statement methods
		public override void ResolveReferences(IExposedPropertyTable resolver) {}

		public override void StartExecution()
		{
			if (dialogueSystem == null) { RegisterSystem(SystemManager.GetSystem<DialogueSystem>()); }

			dialogueSystem.EndDialogue();
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
		#endregion
	}
}
