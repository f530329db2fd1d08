/*
 * Scripted command that sends an agent to one waypoint and reports done when the agent raises
 * DestinationReachedEvent; Wait returns the configured flag. ResolveReferences must run before
 * StartExecution.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Send Agent To Waypoint")]
    public class SendAgentToWaypointCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<NavigationAgent> agent;
        private NavigationAgent resolvedAgent;

        [SerializeField]
        private ExposedReference<Waypoint> waypoint;
        private Waypoint resolvedWaypoint;

        [SerializeField]
        private bool wait = false;
        private bool isDone = false;
    
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        
            resolvedAgent = agent.Resolve(resolver);
            resolvedWaypoint = waypoint.Resolve(resolver);

        }


        public override bool Wait()
        {
            return wait;
        }

        public override bool IsDone()
        {
            return isDone;
        }

        public override void StartExecution()
        {
            isDone = false;
            resolvedAgent.SendToWaypoint(resolvedWaypoint);

            // Arrival is only signalled from the agent's Update, so subscribing after the send
            // cannot miss it.
            resolvedAgent.DestinationReachedEvent += onDestinationReached;
        }

        public override void SkipExecution()
        {
            isDone = true;

            // Skipping places the agent on the waypoint at once, with its facing, and marks the
            // command done.
            resolvedAgent.SetToWaypoint(resolvedWaypoint);
        }

        public override void FinishExecution()
        {
            // Also runs after a skip, where nothing was subscribed; removing an absent handler has
            // no effect.
            resolvedAgent.DestinationReachedEvent -= onDestinationReached;
        }

        private void onDestinationReached()
        {
            isDone = true;

        }
    }
}
