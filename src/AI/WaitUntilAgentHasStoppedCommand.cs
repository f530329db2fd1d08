/*
 * Scripted command that always waits and is done once the agent is no longer moving, or when
 * skipped.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Wait Until Agent Has Stopped")]
    public class WaitUntilAgentHasStoppedCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<NavigationAgent> agent;
        private NavigationAgent resolvedAgent;

        private bool isDone = false;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedAgent = agent.Resolve(resolver);
        }

        public override bool Wait()
        {
            return true;
        }

        public override bool IsDone()
        {
            // Polls the agent's live state, so an agent already idle at start completes the
            // command immediately.
            return isDone || !resolvedAgent.IsMoving();
        }

        public override void StartExecution()
        {
            // Resets a previous skip so reuse waits again.
            isDone = false;
        }

        public override void SkipExecution()
        {
            isDone = true;
        }


    }
}
