/*
 * A boolean expression node that outputs whether an inventory contains an item; unlike the
 * condition, it has no inversion. Initialize subscribes to the InventorySystem's item added and
 * removed events, and DeInitialize removes those handlers, so the two calls belong together.
 * Between them, any add or remove whose inventory and item keys both match the configured ones
 * marks the owning expression dirty, so the expression reads GetValue again. The InventorySystem
 * reference is static and fetched from SystemManager when first needed.
 */
using UnityEngine;

using ZalveTec.Nodes;
using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Expressions;

namespace ZalveTec.Larry
{
    [CBExpressionMenuEntry("Larry/Contains Item")]
    public class ContainsItemElement : CBBoolElement, CBComponent<InventorySystem>
    {
        // ++++++++++++باثق++++++++++++ DATABASE LINKS ++++++++++++بإط++++++++++++ \\
        
        [SerializeField]
        [CBDatabaseRefType(typeof(InventoryDatabase))]
        private CBDatabaseRef inventory = null;

        [SerializeField]
        [CBDatabaseRefType(typeof(ItemDatabase))]
        private CBDatabaseRef item = null;

        // ++++++++++++باثق++++++++++++ SYSTEMS ++++++++++++بإط++++++++++++ \\

        private static InventorySystem inventorySystem;

        /**///RegisterSystem

        public void RegisterSystem(InventorySystem inventorySystem)
        {
            ContainsItemElement.inventorySystem = inventorySystem;
        }

        // ++++++++++++باثق++++++++++++ CODE ++++++++++++بإط++++++++++++ \\

        public override void Initialize()
        {
            if (inventorySystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InventorySystem>());
            }

            inventorySystem.ItemAddedEvent += onItemAddedEvent;
            inventorySystem.ItemRemovedEvent += onItemRemovedEvent;
        }

        public override void DeInitialize()
        {
            if (inventorySystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InventorySystem>());
            }

            inventorySystem.ItemAddedEvent -= onItemAddedEvent;
            inventorySystem.ItemRemovedEvent -= onItemRemovedEvent;
        }

        private void onItemRemovedEvent(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef)
        {
            // Both keys must match. A change to the same item in another inventory, or to another
            // item in this inventory, does not mark the expression dirty.
            if (inventory.KeyId == inventoryRef.KeyId && item.KeyId == itemRef.KeyId)
            {
                expr.SetExpressionDirty();
            }
        }

        private void onItemAddedEvent(CBDatabaseRef inventoryRef, CBDatabaseRef itemRef)
        {
            if (inventory.KeyId == inventoryRef.KeyId && item.KeyId == itemRef.KeyId)
            {
                expr.SetExpressionDirty();
            }
        }

        /**///abstract implementations

        public override bool GetValue()
        {
            if (inventorySystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InventorySystem>());
            }
    
            return inventorySystem.ContainsItem(inventory, item);
        }

        /**///CBNodeOutputs

        [CBNodeOutput]
        public CBBoolElement Output()
        {
            // Returns the element itself as its node output, so linked nodes read this element's
            // GetValue directly.
            return this;
        }
    }
}
