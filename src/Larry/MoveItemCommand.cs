/*
 * Script command that moves one item between two inventory references as a removal from the source
 * followed by an addition to the destination, both through the shared inventory system. Skipping
 * runs the same two calls.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntryAttribute("Items/Move Item")]
    public class MoveItemCommand : CBCommand, CBComponent<InventorySystem>
    {
        [SerializeField]
		[CBDatabaseRefTypeAttribute(typeof(ItemDatabase))]
        private CBDatabaseRef item;
        [SerializeField]
        [CBDatabaseRefTypeAttribute(typeof(InventoryDatabase))]
        private CBDatabaseRef inventoryFrom;
        [SerializeField]
        [CBDatabaseRefTypeAttribute(typeof(InventoryDatabase))]
        private CBDatabaseRef inventoryTo;

        /// <summary>
        /// Static and shared by all instances; filled lazily on first execution.
        /// </summary>
        private static InventorySystem inventorySystem;


        public void RegisterSystem(InventorySystem inventorySystem)
        {
            MoveItemCommand.inventorySystem = inventorySystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            if (inventorySystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InventorySystem>());
            }

            // These are two separate calls, and the addition runs whatever the removal did, since
            // nothing here checks its result.
            inventorySystem.RemoveItem(inventoryFrom, item);
            inventorySystem.AddItem(inventoryTo, item);
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
