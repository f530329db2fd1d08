/*
 * Script command that moves every item from one inventory reference to another through the shared
 * inventory system. The system is taken from the system manager on first execution if nothing was
 * registered. Skipping the command calls the same move.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntryAttribute("Items/Move All Items")]
	public class MoveAllItemsCommand : CBCommand, CBComponent<InventorySystem>
	{
		[SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(InventoryDatabase))]
		private CBDatabaseRef inventoryFrom;
		[SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(InventoryDatabase))]
		private CBDatabaseRef inventoryTo;

		/// <summary>
		/// Static: one reference for all instances.
		/// </summary>
		private static InventorySystem inventorySystem;


		public void RegisterSystem (InventorySystem inventorySystem)
		{
			MoveAllItemsCommand.inventorySystem = inventorySystem;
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

			inventorySystem.MoveAllItems (inventoryFrom, inventoryTo);
		}

		public override void SkipExecution ()
		{
			StartExecution ();
		}
	}
}
