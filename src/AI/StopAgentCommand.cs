/*
 * Scripted command that stops an agent, dropping its destination, path and waypoint list; skipping
 * does the same since stopping is instant.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Stop Agent")]
    public class StopAgentCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<NavigationAgent> agent;
        private NavigationAgent resolvedAgent;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {

            // Must run before StartExecution, which uses resolvedAgent.
            resolvedAgent = agent.Resolve(resolver);

        }

        public override void StartExecution()
        {

            resolvedAgent.Stop();

        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
