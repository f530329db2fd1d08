/*
 * Script command that empties one inventory reference through the inventory system. The system is
 * fetched from the system manager on first use when none has been registered. Skipping the command
 * empties the inventory as well.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntryAttribute("Items/Remove all Items")]
	public class RemoveAllItemsCommand : CBCommand, CBComponent<InventorySystem>
	{
		[SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(InventoryDatabase))]
		private CBDatabaseRef inventory;

		/// <summary>
		/// Static, so a registered system is shared by all instances.
		/// </summary>
		private static InventorySystem inventorySystem;


		public void RegisterSystem (InventorySystem inventorySystem)
		{
			RemoveAllItemsCommand.inventorySystem = inventorySystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{
			if (inventorySystem == null)
			{
				RegisterSystem (SystemManager.GetSystem<InventorySystem> ());
			}

			inventorySystem.RemoveAllItems (inventory);
		}

		public override void SkipExecution()
		{
			StartExecution ();
		}
	}
}
