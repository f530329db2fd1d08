/*
 * Resolves a NavigationAgent through an exposed-reference table and resumes its movement on start;
 * skipping resumes it too.
 */
using ZalveTec.Actions;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Resume Agent Movement")]
    public class ResumeAgentMovementCommand : CBCommand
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
            resolvedAgent.Resume();
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
