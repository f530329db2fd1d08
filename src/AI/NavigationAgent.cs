/*
 * Drives an object along computed paths. SetTarget fills a path directly, while SendToWaypoint and
 * SendAlongPath fill a waypoint list whose legs are planned one at a time as earlier ones finish.
 * Update moves the movement controller toward the single current destination; on arrival it snaps,
 * takes the next path point, plans the next waypoint leg when the path runs out, and raises
 * DestinationReachedEvent once nothing is left. Every method that sets a position or target first
 * runs Stop, discarding the previous order.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.AI
{
    #region class NavigationAgent
    public class NavigationAgent : MonoBehaviour, CBComponent<PathfindingSystem>
    {
        [SerializeField]
        private BaseNavAgentMovementController navAgentMovementController;


        [SerializeField]
        [ReadOnly]
        private PathfindingMapCoordinate mapCoordinate;

        #region private variables
        private NavAgentWaypointList waypointList;
        private PathfindingPath path;
        private NavAgentDestination destination;

        private bool movementPaused;

        private static PathfindingSystem pathfindingSystem;
        #endregion

        #region public properties
        #endregion

        #region public events
        public delegate void DestinationChangedDelegate();
        public event DestinationChangedDelegate DestinationChangedEvent;
        public delegate void DestinationReachedDelegate();
        public event DestinationReachedDelegate DestinationReachedEvent;
        #endregion


        #region public interface
        public void RegisterSystem(PathfindingSystem pathfindingSystem)
        {
            NavigationAgent.pathfindingSystem = pathfindingSystem;
        }

        public void Stop()
        {
            // DestinationChangedEvent fires only when a destination was pending, not when an idle
            // agent is stopped.
            if (IsMoving())
            {
                fireDestinationChangedEvent();
            }

            // These objects are created in Awake, so Stop must not run before it.
            destination.Clear();
            waypointList.Clear();
            path.Clear();
        }

        public void Pause()
        {
            movementPaused = true;
        }

        public void Resume()
        {
            movementPaused = false;
        }

        public void Align(AgentAlignmentEnum alignment)
        {
            navAgentMovementController.SetAlignment(alignment);
        }

        public void SetToWaypoint(Waypoint waypoint)
        {
            Stop();
            navAgentMovementController.SetPosition(waypoint.MapCoordinate.Pos);
            navAgentMovementController.SetAlignment(waypoint.Alignment);

            // Copies the fields instead of taking the waypoint's object, since later position
            // updates write into mapCoordinate and would otherwise change the waypoint.
            mapCoordinate.ComponentId = waypoint.MapCoordinate.ComponentId;
            mapCoordinate.Pos = waypoint.MapCoordinate.Pos;
        }

        #endregion

        #region public api
        public bool IsPaused()
        {
            return movementPaused;
        }

        public bool IsMoving()
        {
            return !destination.IsClear();
        }

        public void SetToTarget(Vector3 coords)
        {
            Stop();
            navAgentMovementController.SetPosition(coords);

            PathfindingMapCoordinate destCoords = pathfindingSystem.GetMapCoordinate(coords);
            mapCoordinate.ComponentId = destCoords.ComponentId;
            mapCoordinate.Pos = destCoords.Pos;

        }

        public void SetTarget(Vector3 coords, AgentTargetTypeEnum targetType)
        {
            Stop();

            // calculate path to target according to specified type

            mapCoordinate.Pos = navAgentMovementController.GetPosition();

            // Position plans a route to the map coordinate nearest the target, ending facing from
            // the agent toward it; Direction moves once along coords minus the current position.
            switch (targetType)
            {
                case AgentTargetTypeEnum.Position:
                    PathfindingMapCoordinate destCoords = pathfindingSystem.GetMapCoordinate(coords);
                    pathfindingSystem.FindPathImmediate(mapCoordinate, destCoords, (destCoords.Pos - mapCoordinate.Pos).GetAlignment(), path);
                    break;

                case AgentTargetTypeEnum.Direction:

                    Vector3 dir = coords - mapCoordinate.Pos;
                    pathfindingSystem.MoveAlongDirection(mapCoordinate, dir, (coords - mapCoordinate.Pos).GetAlignment(), path);
                    break;
            }

            // Starts on the first path point; both pathfinding calls leave at least one point
            // whenever a map is active.
            traversePath();
        }

        public void SendToWaypoint(Waypoint waypoint)
        {
            Stop();

            waypointList.Set(waypoint);

            // Stop emptied the path, so this plans the leg to the first waypoint.
            determineNextDestination();
        }

        public void SendAlongPath(WaypointPath waypointPath)
        {
            Stop();

            waypointList.Set(waypointPath);

            determineNextDestination();
        }
        #endregion

        #region MonoBehaviour callbacks
        private void Awake()
        {
            RegisterSystem(SystemManager.GetSystem<PathfindingSystem>());

            path = new PathfindingPath();
            destination = new NavAgentDestination();
            waypointList = new NavAgentWaypointList();

            movementPaused = false;
        }


        private void OnEnable()
        {
            pathfindingSystem.PathfindingMapChangedEvent += onPathfindingMapChangedEvent;
            // Resolves the coordinate at once rather than waiting for the next map change; Awake
            // has already set the static system by now.
            onPathfindingMapChangedEvent();
        }

        private void OnDisable()
        {
            pathfindingSystem.PathfindingMapChangedEvent -= onPathfindingMapChangedEvent;
        }

        private void OnDestroy()
        {
            pathfindingSystem.PathfindingMapChangedEvent -= onPathfindingMapChangedEvent;
        }

        private void Update()
        {

            if (movementPaused) return;

            if (IsMoving())
            {
                // Move gets the full offset and its length, e.g. (3,4) and 5; the controller
                // decides how far to go this frame.
                Vector3 distToDest = destination.Coords - navAgentMovementController.GetPosition();
                float distStep = distToDest.magnitude;

                // Within 0.01 units the agent counts as arrived.
                if (distStep >= 0.01f)
                {
                    navAgentMovementController.Move(distToDest, distStep);

                    mapCoordinate.Pos = navAgentMovementController.GetPosition();

                }
                else
                {
                    // Snapping removes the leftover gap and applies the facing stored for this
                    // point.
                    navAgentMovementController.SetPosition(destination.Coords);
                    navAgentMovementController.SetAlignment(destination.Alignment);

                    mapCoordinate.Pos = destination.Coords;

                    destination.Clear();
                    determineNextDestination();

                    // Fires only when determineNextDestination found neither a path point nor a
                    // waypoint left.
                    if (!IsMoving())
                    {
                        fireDestinationReachedEvent();
                    }
                }
            }
        }
        #endregion

        #region private methods
        private void determineNextDestination()
        {

            // Does nothing while a destination is still pending; Update clears it on arrival
            // before calling this.
            if (destination.IsClear())
            {
                if (path.IsEmpty())
                {
                    if (!waypointList.IsEmpty())
                    {

                        mapCoordinate.Pos = navAgentMovementController.GetPosition();
                        // Plans from the current position to the current waypoint with the
                        // waypoint's arrival facing, then advances the list so the next leg
                        // targets the following waypoint.
                        pathfindingSystem.FindPathImmediate(mapCoordinate, waypointList.CurrentCoords, waypointList.CurrentAlignment, path);
                        waypointList.Next();

                        traversePath();
                    }
                }
                else
                {
                    traversePath();
                }
            }
        }

        private void traversePath()
        {
            // Requires a non-empty path; the cursor moves on so the next call takes the following
            // point.
            destination.Set(path.CurrentCoords, path.CurrentAlignment);
            path.Next();
        }

        private void onPathfindingMapChangedEvent()
        {
            mapCoordinate = pathfindingSystem.GetMapCoordinate(navAgentMovementController.GetPosition());
        }

        private void fireDestinationChangedEvent()
        {
            if (DestinationChangedEvent != null)
            {
                DestinationChangedEvent();
            }
        }

        private void fireDestinationReachedEvent()
        {
            if (DestinationReachedEvent != null)
            {
                DestinationReachedEvent();
            }
        }
        #endregion
    }
    #endregion
}
