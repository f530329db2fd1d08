/*
 * A serializable reorderable list of entries, each holding one reference into the
 * KnowledgeDatabase, used to seed an inventory's starting knowledge.
 */
using System;
using ZalveTec.Databases;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.AI
{
    [Serializable]
    public class InitialKnowledgeList : ReorderableList<InitialKnowledgeListEntry> { }

    [Serializable]
    public class InitialKnowledgeListEntry
    {
        [CBDatabaseRefType(typeof(KnowledgeDatabase))]
        public CBDatabaseRef Knowledge;
    }
}
