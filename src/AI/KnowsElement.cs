/*
 * A bool expression element reporting whether an inventory knows a piece of knowledge. Initialize
 * subscribes to the KnowledgeSystem change event and DeInitialize unsubscribes, and each matching
 * change marks the owning expression dirty so it can be reevaluated. GetValue then asks the system
 * directly. The KnowledgeSystem reference is static, shared by all instances and fetched from
 * SystemManager when first needed.
 */
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.AI
{
    [CBExpressionMenuEntry("Knowledge/Knows")]
    public class KnowsElement : CBBoolElement, CBComponent<KnowledgeSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(KnowledgeInventoryDatabase))]
        private CBDatabaseRef knowledgeInventory;

        [SerializeField]
        [CBDatabaseRefType(typeof(KnowledgeDatabase))]
        private CBDatabaseRef knowledge;

        private static KnowledgeSystem knowledgeSystem;

        public void RegisterSystem(KnowledgeSystem knowledgeSystem)
        {
            KnowsElement.knowledgeSystem = knowledgeSystem;
        }

        /// <summary>
        /// Initialize and DeInitialize should be paired, because each Initialize adds one more
        /// subscription to the event.
        /// </summary>
        public override void Initialize()
        {
            if (knowledgeSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<KnowledgeSystem>());
            }

            knowledgeSystem.KnowledgeChangedEvent += onKnowledgeChangedEvent;
        }

        public override void DeInitialize()
        {
            if (knowledgeSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<KnowledgeSystem>());
            }

            knowledgeSystem.KnowledgeChangedEvent -= onKnowledgeChangedEvent;
        }

        private void onKnowledgeChangedEvent(CBDatabaseRef knowledgeInventory, CBDatabaseRef knowledge)
        {
            // Both keys must match; a reveal in another inventory or of other knowledge leaves
            // this expression untouched.
            if (this.knowledgeInventory.KeyId == knowledgeInventory.KeyId && this.knowledge.KeyId == knowledge.KeyId)
            {
                this.expr.SetExpressionDirty();
            }
        }

        public override bool GetValue()
        {
            if (knowledgeSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<KnowledgeSystem>());
            }

            return knowledgeSystem.Knows(knowledgeInventory, knowledge);
        }

        /// <summary>
        /// Exposes the element itself as the node's output.
        /// </summary>
        [CBNodeOutput]
        public CBBoolElement Output()
        {
            return this;
        }
    }
}
