/*
 * A database record that holds a SnoopComponent prefab, which SnoopPosition instantiates for its
 * configured snoop type.
 */
using UnityEngine;
using ZalveTec.Databases;

namespace ZalveTec.Larry {
    public class SnoopDatabaseEntry : DatabaseEntry {
        [SerializeField] private SnoopComponent snoopPrefab = default;
    
        public SnoopComponent GetSnoopPrefab() {
            return snoopPrefab;
        }
    }
}
