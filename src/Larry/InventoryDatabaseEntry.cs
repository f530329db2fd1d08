/*
 * One inventory record: a prefab for its component and a list of initial item references. Both are
 * set in the inspector and read through getters.
 */
using UnityEngine;
using ZalveTec.Utils;
using ZalveTec.Databases;

namespace ZalveTec.Larry 
{
    public class InventoryDatabaseEntry : DatabaseEntry
    {
        [SerializeField]
        private InventoryComponent inventoryPrefab = null;

        [SerializeField]
        [ReorderableList(false, "", true, "Item")]
        private InitialItemsList initalItemsList = null;

        public InventoryComponent GetInventoryPrefab()
        {
            return inventoryPrefab;
        }

        public InitialItemsList GetInitialItemsList()
        {
            return initalItemsList;
        }
    }
}
