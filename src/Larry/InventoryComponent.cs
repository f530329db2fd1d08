/*
 * Maps item keys to action links so that inventory interactions can start scripted actions. Awake
 * turns four serialized lists into dictionaries keyed by each reference's KeyId. InspectItem,
 * CombineItems and TriggerFallback then only look up and start the matching link, and do nothing
 * when no entry exists. The lookups need Awake to have run first, because the dictionaries are
 * null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using ZalveTec.Databases;
using ZalveTec.Utils;
using ZalveTec.Actions;

namespace ZalveTec.Larry
{
    public class InventoryComponent : MonoBehaviour
    {
        [Serializable]
        public class ItemAction
        {
            [CBDatabaseRefType(typeof(ItemDatabase))]
            public CBDatabaseRef Item;
            public CBRequiredActionLink ActionLink;
        }

        /// <summary>
        /// The order of Item1 and Item2 does not matter, because Awake registers the link both ways
        /// round.
        /// </summary>
        [Serializable]
        public class ItemCombinationAction
        {
            [CBDatabaseRefType(typeof(ItemDatabase))]
            public CBDatabaseRef Item1;
            [CBDatabaseRefType(typeof(ItemDatabase))]
            public CBDatabaseRef Item2;
            public CBRequiredActionLink ActionLink;
        }

        [Serializable]
        public class ItemInspectActionList : ReorderableList<ItemAction>
        { }

        [Serializable]
        public class ItemCombinationActionList : ReorderableList<ItemCombinationAction>
        { }
        
        [SerializeField][ReorderableList(false)]
        private ItemInspectActionList inspectActions;
        /// <summary>
        /// Feeds fallbackMatrix, so these links run from TriggerFallback.
        /// </summary>
        [SerializeField][ReorderableList(false)]
        private ItemInspectActionList dropActions;

        /// <summary>
        /// An entry here fires when its item is combined with anything that has no specific pair
        /// entry.
        /// </summary>
        [SerializeField][ReorderableList(false)]
        private ItemInspectActionList anyItemCombinationActions;
        [SerializeField][ReorderableList(false)]
        private ItemCombinationActionList combinationActions;

        private Dictionary<string, CBRequiredActionLink> inspectMatrix;
        private Dictionary<string, CBRequiredActionLink> fallbackMatrix;

        /// <summary>
        /// Symmetric: row A holds B's link and row B holds A's, so lookup works with the arguments
        /// in either order.
        /// </summary>
        private Dictionary<string, Dictionary<string, CBRequiredActionLink>> combineMatrix;
        private Dictionary<string, CBRequiredActionLink> anyItemCombineMatrix;
        
        private void Awake()
        {
            inspectMatrix = new Dictionary<string, CBRequiredActionLink>();
            // Add throws on a repeated KeyId, so each item may appear only once in this list, the
            // drop list and the any-item list.
            foreach (ItemAction iAction in inspectActions)
            {
                inspectMatrix.Add(iAction.Item.KeyId, iAction.ActionLink);
            }

            fallbackMatrix = new Dictionary<string, CBRequiredActionLink>();
            foreach (ItemAction fAction in dropActions)
            {
                fallbackMatrix.Add(fAction.Item.KeyId, fAction.ActionLink);
            }

            combineMatrix = new Dictionary<string, Dictionary<string, CBRequiredActionLink>>();
            foreach (ItemCombinationAction cAction in combinationActions)
            {
                Dictionary<string,CBRequiredActionLink> parentCombine = null;
                if (!combineMatrix.TryGetValue(cAction.Item1.KeyId, out parentCombine))
                {
                    parentCombine = new Dictionary<string, CBRequiredActionLink>();
                    combineMatrix.Add(cAction.Item1.KeyId, parentCombine);
                }
                // The indexer is used rather than Add, so a later entry for the same pair replaces
                // an earlier one instead of throwing. Pairing an item with itself writes the same
                // row twice.
                parentCombine[cAction.Item2.KeyId] = cAction.ActionLink;

                Dictionary<string, CBRequiredActionLink> childCombine = null;
                if (!combineMatrix.TryGetValue(cAction.Item2.KeyId, out childCombine))
                {
                    childCombine = new Dictionary<string, CBRequiredActionLink>();
                    combineMatrix.Add(cAction.Item2.KeyId, childCombine);
                }
                childCombine[cAction.Item1.KeyId] = cAction.ActionLink;
            }

            anyItemCombineMatrix = new Dictionary<string, CBRequiredActionLink>();
            foreach (ItemAction anyAction in anyItemCombinationActions)
            {
                anyItemCombineMatrix.Add(anyAction.Item.KeyId, anyAction.ActionLink);
            }
        }

        public void InspectItem(CBDatabaseRef itemRef)
        {
            CBRequiredActionLink action = null;
            if (inspectMatrix.TryGetValue(itemRef.KeyId, out action))
            {
                action.StartAction();
            }
        }

        public void CombineItems(CBDatabaseRef item1Ref, CBDatabaseRef item2Ref)
        {
            CBRequiredActionLink action = null;
            Dictionary<string,CBRequiredActionLink> combRow = null;
            // Precedence is the specific pair first, then an any-item entry for the first item,
            // then one for the second. Example: with no pair (A, B) but A listed under any-item,
            // combining A with B starts A's link through the second test. Combining B with A
            // reaches A's link through the third test.
            if (
                (combineMatrix.TryGetValue(item1Ref.KeyId, out combRow) && combRow.TryGetValue(item2Ref.KeyId, out action))
                || anyItemCombineMatrix.TryGetValue(item1Ref.KeyId, out action)
                || anyItemCombineMatrix.TryGetValue(item2Ref.KeyId, out action))
            {
                action.StartAction();
            }
        }

        public void TriggerFallback(CBDatabaseRef itemRef)
        {
            CBRequiredActionLink action = null;
            if(fallbackMatrix.TryGetValue(itemRef.KeyId, out action))
            {
                action.StartAction();
            }
        }
    }
}
