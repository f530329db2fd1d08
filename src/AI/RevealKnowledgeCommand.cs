/*
 * A command that reveals one knowledge entry to one knowledge inventory through KnowledgeSystem,
 * both on start and when skipped, so the change and its event happen either way.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("Knowledge/Reveal Knowledge")]
    public class RevealKnowledgeCommand : CBCommand, CBComponent<KnowledgeSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(KnowledgeDatabase))]
        private CBDatabaseRef knowledge;

        [SerializeField]
        [CBDatabaseRefType(typeof(KnowledgeInventoryDatabase))]
        private CBDatabaseRef knowledgeInventory;

        /// <summary>
        /// Static and shared by all instances; filled from SystemManager on first use.
        /// </summary>
        private static KnowledgeSystem knowledgeSystem;

        public void RegisterSystem(KnowledgeSystem knowledgeSystem)
        {
            RevealKnowledgeCommand.knowledgeSystem = knowledgeSystem;
        }

        /// <summary>
        /// Left empty because both fields are database refs rather than exposed scene references.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {

        }

        public override void StartExecution()
        {
            if (knowledgeSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<KnowledgeSystem>());
            }

            knowledgeSystem.RevealKnowledge(knowledgeInventory, knowledge);
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
