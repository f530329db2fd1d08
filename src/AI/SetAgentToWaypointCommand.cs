/*
 * Scripted command that teleports an agent onto a waypoint, stopping any movement and applying the
 * waypoint's facing and map coordinate.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.AI
{
    [CBStatementMenuEntry("AI/Set Agent To Waypoint")]
    public class SetAgentToWaypointCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<NavigationAgent> agent;
        private NavigationAgent resolvedAgent;

        [SerializeField]
        private ExposedReference<Waypoint> waypoint;
        private Waypoint resolvedWaypoint;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {

            // Both references must be resolved before execution.
            resolvedAgent = agent.Resolve(resolver);
            resolvedWaypoint = waypoint.Resolve(resolver);

        }

        public override void StartExecution()
        {
            resolvedAgent.SetToWaypoint(resolvedWaypoint);
        }

        public override void SkipExecution()
        {
            // The placement is already instant, so skipping just performs it.
            StartExecution();
        }
    }
}
