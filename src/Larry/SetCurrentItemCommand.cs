/*
 * Script command that sets the equipped item to a chosen item reference through the inventory
 * system, fetched lazily from the system manager; skipping sets it too.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntryAttribute("Items/Set Current Item")]
	public class SetCurrentItemCommand : CBCommand, CBComponent<InventorySystem>
	{
		[SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(ItemDatabase))]
		private CBDatabaseRef item;

		/// <summary>
		/// Shared across all instances because it is static.
		/// </summary>
		private static InventorySystem inventorySystem;


		public void RegisterSystem (InventorySystem System)
		{
			inventorySystem = System;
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

			inventorySystem.SetEquippedItem (item);
		}

		public override void SkipExecution ()
		{
			StartExecution ();
		}
	}
}
