/*
 * A condition that is true when the chosen knowledge inventory knows the chosen knowledge, or the
 * opposite when not is set.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.AI
{
    [CBConditionName("Knowledge/Knows")]
    public class KnowsCondition : CBCondition, CBComponent<KnowledgeSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(KnowledgeInventoryDatabase))]
        private CBDatabaseRef knowledgeInventory;

        [SerializeField]
        [CBDatabaseRefType(typeof(KnowledgeDatabase))]
        private CBDatabaseRef knowledge;

        [SerializeField]
        private bool not = false;

        /// <summary>
        /// Static, so one KnowledgeSystem is shared by every KnowsCondition; RegisterSystem called
        /// on any instance replaces it for all of them.
        /// </summary>
        private static KnowledgeSystem knowledgeSystem;

        public void RegisterSystem(KnowledgeSystem knowledgeSystem)
        {
            KnowsCondition.knowledgeSystem = knowledgeSystem;
        }

        public override bool GetValue()
        {
            // Looked up from SystemManager on first use if nothing has registered it yet.
            if (knowledgeSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<KnowledgeSystem>());
            }

            bool knows = knowledgeSystem.Knows(knowledgeInventory, knowledge);
            if (not)
            {
                return !knows;
            }
            else
            {
                return knows;
            }
        }
    }
}
