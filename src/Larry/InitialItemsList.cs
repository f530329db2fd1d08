/*
 * A serializable reorderable list of item references; inventory database entries use it to hold
 * their initial items.
 */
using System;

using UnityEngine;

using ZalveTec.Utils;
using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    [Serializable]
    public class InitialItemsList : ReorderableList<InitialItemsListEntry>
    {
        public InitialItemsList() : base() {}
    }

    [Serializable]
    public class InitialItemsListEntry
    {
        [CBDatabaseRefType(typeof(ItemDatabase))]
        public CBDatabaseRef Item;
    }
}
