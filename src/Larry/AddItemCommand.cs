/*
 * Script command that adds one item reference to one inventory reference through the shared
 * inventory system. If no system was registered, it is fetched from the system manager on first
 * use. Skipping the command performs the same addition.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntryAttribute("Items/Add Item")]
	public class AddItemCommand : CBCommand, CBComponent<InventorySystem>
	{
		[SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(InventoryDatabase))]
		private CBDatabaseRef inventory;
		[SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(ItemDatabase))]
		private CBDatabaseRef item;

		/// <summary>
		/// Static, so one registration serves every instance of this command.
		/// </summary>
		private static InventorySystem inventorySystem;


		public void RegisterSystem (InventorySystem inventorySystem)
		{
			AddItemCommand.inventorySystem = inventorySystem;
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

			inventorySystem.AddItem (inventory, item);
		}

		public override void SkipExecution ()
		{
			StartExecution ();
		}
	}
}
