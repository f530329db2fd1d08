/*
 * Resolves a NavigationAgent through an exposed-reference table and pauses its movement on start;
 * skipping pauses it too.
 */
using ZalveTec.Actions;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Pause Agent Movement")]
    public class PauseAgentMovementCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<NavigationAgent> agent;
        private NavigationAgent resolvedAgent;

        /// <summary>
        /// Must be called before StartExecution, which uses resolvedAgent with no null check.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            this.resolvedAgent = this.agent.Resolve(resolver);
        }

        public override void StartExecution()
        {
            resolvedAgent.Pause();
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
