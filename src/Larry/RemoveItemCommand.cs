/*
 * Script command that removes one item reference from one inventory reference through the shared
 * inventory system. The system is obtained from the system manager on first execution if none was
 * registered. SkipExecution makes the same removal.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntryAttribute("Items/Remove Item")]
	public class RemoveItemCommand : CBCommand, CBComponent<InventorySystem>
	{
		[SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(InventoryDatabase))]
		private CBDatabaseRef inventory;
		[SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(ItemDatabase))]
		private CBDatabaseRef item;

		/// <summary>
		/// Static: registering through any instance sets it for every RemoveItemCommand.
		/// </summary>
		private static InventorySystem inventorySystem;


		public void RegisterSystem (InventorySystem inventorySystem)
		{
			RemoveItemCommand.inventorySystem = inventorySystem;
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

			inventorySystem.RemoveItem (inventory, item);
		}

		public override void SkipExecution()
		{
			StartExecution ();
		}
	}
}
