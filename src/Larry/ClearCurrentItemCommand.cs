/*
 * Script command that clears the equipped item through the inventory system, fetched from the
 * system manager on first run when none was registered; skipping clears it as well.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntryAttribute("Items/Clear Current Item")]
	public class ClearCurrentItemCommand : CBCommand, CBComponent<InventorySystem>
	{
		/// <summary>
		/// Shared by all instances of the command.
		/// </summary>
		private static InventorySystem itemSystem;


		public void RegisterSystem (InventorySystem System)
		{
			itemSystem = System;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{
			if (itemSystem == null)
			{
				RegisterSystem (SystemManager.GetSystem<InventorySystem> ());
			}

			itemSystem.ClearEquippedItem ();
		}

		public override void SkipExecution ()
		{
			StartExecution ();
		}
	}
}
