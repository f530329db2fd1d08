/*
 * Resolves a NavigationAgent through an exposed-reference table and sets it to the serialized
 * alignment when the command starts or is skipped.
 */
using ZalveTec.Actions;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Align Agent")]
    public class AlignAgentCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<NavigationAgent> agent;
        private NavigationAgent resolvedAgent;

        [SerializeField]
        [Utils.CBEnumPopup(typeof(AgentAlignmentEnum))]
        private AgentAlignmentEnum alignment;

        /// <summary>
        /// Must run before StartExecution, which uses resolvedAgent with no null check.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            this.resolvedAgent = this.agent.Resolve(resolver);
        }

        public override void StartExecution()
        {
            resolvedAgent.Align(alignment);
        }

        /// <summary>
        /// Skipping has the same effect as running.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
