/*
 * Dialogue command that starts the dialogue described by a DialogueContext found through an
 * exposed reference. ResolveReferences must run before StartExecution, since execution uses the
 * resolved context. Execution clears the equipped item and then starts the dialogue, and the
 * system references are looked up on first use if nothing registered them.
 */
using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Dialogue/Start Dialogue")]
	public class StartDialogueCommand : CBCommand, CBComponent<DialogueSystem>, CBComponent<InventorySystem>
	{
		#region Serialized fields
		[SerializeField] private ExposedReference<DialogueContext> dialogueContext;
		#endregion

		#region Resolved fields
		/// <summary>
		/// Set by ResolveReferences; stays null until then.
		/// </summary>
		private DialogueContext resolvedDialogueContext;
		#endregion

		#region Sytem dependencies
		private static DialogueSystem dialogueSystem;
		private static InventorySystem inventorySystem;
		#endregion

		#region System Registration
		public void RegisterSystem(DialogueSystem dialogueSystem)
		{
			StartDialogueCommand.dialogueSystem = dialogueSystem;
		}

		public void RegisterSystem(InventorySystem inventorySystem)
		{
			StartDialogueCommand.inventorySystem = inventorySystem;
		}
		#endregion

		#region Statement methods
		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			resolvedDialogueContext = dialogueContext.Resolve(resolver);
		}

		public override void StartExecution()
		{
			if (dialogueSystem == null) { RegisterSystem(SystemManager.GetSystem<DialogueSystem>()); }

			if (inventorySystem == null) { RegisterSystem(SystemManager.GetSystem<InventorySystem>()); }
			// The equipped item is cleared before the dialogue begins.
			inventorySystem.ClearEquippedItem();

			dialogueSystem.StartDialogue(resolvedDialogueContext);
		}

		public override void SkipExecution()
		{
			// Skipping does the full start, so the dialogue still opens.
			StartExecution();
		}
		#endregion
	}
}
