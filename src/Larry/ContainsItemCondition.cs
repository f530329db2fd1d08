/*
 * A condition that reports whether the configured inventory holds the configured item by asking
 * the InventorySystem, and can invert that answer. The system reference is static, so one
 * registration serves every instance. GetValue fetches the system from SystemManager on first use
 * if nothing has registered it yet.
 */
using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    [CBConditionName("Larry/Inventory/Contains Item")]
    public class ContainsItemCondition : CBCondition, CBComponent<InventorySystem>
    {
        // ++++++++++++باثق++++++++++++ DATABASE LINKS ++++++++++++بإط++++++++++++ \\
        
        [SerializeField]
        [CBDatabaseRefType(typeof(InventoryDatabase))]
        private CBDatabaseRef inventory = null;

        [SerializeField]
        [CBDatabaseRefType(typeof(ItemDatabase))]
        private CBDatabaseRef item = null;

        /// <summary>
        /// When set, GetValue returns the opposite of the inventory check, so the condition passes
        /// only while the item is absent.
        /// </summary>
        [SerializeField]
        private bool not = false;
        
        // ++++++++++++باثق++++++++++++ SYSTEMS ++++++++++++بإط++++++++++++ \\

        private static InventorySystem inventorySystem;

        /**///RegisterSystem

        public void RegisterSystem(InventorySystem inventorySystem)
        {
            ContainsItemCondition.inventorySystem = inventorySystem;
        }

        // ++++++++++++باثق++++++++++++ CODE ++++++++++++بإط++++++++++++ \\

        /**///abstract implementations

        public override bool GetValue()
        {
            if (inventorySystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InventorySystem>());
            }

            bool value = inventorySystem.ContainsItem(inventory, item);
        
            if (not)
            {
                return !value;
            }

            return value;
        }
    }
}
