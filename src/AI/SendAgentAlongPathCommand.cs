/*
 * Scripted command that sends an agent along a waypoint path and reports done when the agent
 * raises DestinationReachedEvent; Wait tells the runner whether to hold for that.
 * ResolveReferences must run first to fill the resolved fields.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Send Agent Along Path")]
    public class SendAgentAlongPathCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<NavigationAgent> agent;
        private NavigationAgent resolvedAgent;

        [SerializeField]   
        private ExposedReference<WaypointPath> waypointPath;
        private WaypointPath resolvedWaypointPath;

        [SerializeField]
        private bool wait = false;
        private bool isDone = false;
    
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        
            resolvedAgent = agent.Resolve(resolver);
            resolvedWaypointPath = waypointPath.Resolve(resolver);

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
            resolvedAgent.SendAlongPath(resolvedWaypointPath);

            // Subscribing after the send misses nothing, because the agent fires this event only
            // from Update on arrival.
            resolvedAgent.DestinationReachedEvent += onDestinationReached;
        }

        public override void SkipExecution()
        {
            isDone = true;

            // Skipping teleports to the last corner with its facing instead of walking the path.
            resolvedAgent.SetToWaypoint(resolvedWaypointPath.End);
        }

        public override void FinishExecution()
        {
            resolvedAgent.DestinationReachedEvent -= onDestinationReached;
        }

        private void onDestinationReached()
        {
            isDone = true;

        }
    }
}
