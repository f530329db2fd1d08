/*
 * A system component that fronts KnowledgeSavegameEntry with CBDatabaseRef arguments and raises
 * KnowledgeChangedEvent whenever a piece of knowledge is newly revealed for an inventory.
 */
using ZalveTec.Databases;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.AI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class KnowledgeSystem : CBSystem
    {
        #region Savegame Entries
        [HeaderAttribute("Savegame Entries")]
        [SerializeField]
        private KnowledgeSavegameEntry knowledgeData;
        #endregion

        /// <summary>
        /// Receives the inventory and knowledge refs that were passed to RevealKnowledge.
        /// </summary>
        public delegate void KnowledgeChangedDelegate(CBDatabaseRef knowledgeInventory, CBDatabaseRef knowledge);
        public event KnowledgeChangedDelegate KnowledgeChangedEvent;

        private void fireKnowledgeChangedEvent(CBDatabaseRef knowledgeInventory, CBDatabaseRef knowledge)
        {
            if (KnowledgeChangedEvent != null)
            {
                KnowledgeChangedEvent(knowledgeInventory, knowledge);
            }
        }

        /// <summary>
        /// Ties the savegame entry's listeners to this component's enabled lifetime; disabling and
        /// destroying both deregister them.
        /// </summary>
        private void OnEnable()
        {
            knowledgeData.RegisterListeners();
        }

        private void OnDisable()
        {
            knowledgeData.DeregisterListeners();
        }

        private void OnDestroy()
        {
            knowledgeData.DeregisterListeners();
        }

        /// <summary>
        /// The check makes the event fire only on a real change; revealing something already known
        /// does nothing and raises nothing.
        /// </summary>
        public void RevealKnowledge(CBDatabaseRef knowledgeInventory, CBDatabaseRef knowledge)
        {
            if (!knowledgeData.Knows(knowledgeInventory.KeyId, knowledge.KeyId))
            {
                knowledgeData.RevealKnowledge(knowledgeInventory.KeyId, knowledge.KeyId);
                fireKnowledgeChangedEvent(knowledgeInventory, knowledge);
            }
        }

        /// <summary>
        /// Reading may create the inventory's runtime data through the entry's lazy lookup.
        /// </summary>
        public bool Knows(CBDatabaseRef knowledgeInventory, CBDatabaseRef knowledge)
        {
            return knowledgeData.Knows(knowledgeInventory.KeyId, knowledge.KeyId);
        }
    }
}
