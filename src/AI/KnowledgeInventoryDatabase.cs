/*
 * Declares the database of knowledge inventories, each entry carrying an editor-ordered list of
 * knowledge references that KnowledgeInventoryRuntimeData copies as its starting set.
 */
using ZalveTec.Databases;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.AI
{
    [CBDatabasePath("Knowledge", "KnowledgeInventoriesDatabase")]
    [CBDatabaseMenuEntry("Knowledge/Knowledge Inventories")]
    public class KnowledgeInventoryDatabase : CBDatabase<KnowledgeInventoryDatabaseEntry> { }

    public class KnowledgeInventoryDatabaseEntry : DatabaseEntry
    {
        [SerializeField]
        [ReorderableList(false, "", true, "Knowledge")]
        private InitialKnowledgeList initialKnowledgeList;

        /// <summary>
        /// Returns the serialized list object itself, not a copy.
        /// </summary>
        public InitialKnowledgeList GetIntitialKnowledgeList()
        {
            return initialKnowledgeList;
        }
    }
}
