/*
 * Scene-wide holder of the active PathfindingMap that fills caller-supplied PathfindingPath
 * objects and announces map switches. MoveAlongDirection and FindPathImmediate do nothing when no
 * map is set; otherwise they clear the path, set its end facing and always leave at least one
 * point, falling back to the origin. SetPathFindingMap deactivates the old map, activates the new
 * one and fires PathfindingMapChangedEvent so agents and waypoints re-resolve their coordinates.
 */
using UnityEngine;

using ZalveTec.Systems;
using ZalveTec.References;

namespace ZalveTec.AI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class PathfindingSystem : CBSystem
    {

        [Header("Config")]
        [SerializeField]
        private LayerRef pathfindingLayer;

        [Header("RunTime Data")]
        [SerializeField]
        [ReadOnly]
        private PathfindingMap currentMap;

        public LayerRef PathFindingLayer
        {
            get
            {
                return pathfindingLayer;
            }
        }

        public delegate void PathFoundDelegate(PathfindingPath path);

        public delegate void PathfindingMapChangedDelegate();
        public event PathfindingMapChangedDelegate PathfindingMapChangedEvent;

        public void MoveAlongDirection(PathfindingMapCoordinate origin, Vector3 direction, AgentAlignmentEnum destAlignment, PathfindingPath path)
        {
            if (currentMap != null)
            {
                path.Clear();
                path.SetEndAlignment(destAlignment);

                // Falls back to staying at the origin when the map finds no coordinate in that
                // direction.
                PathfindingMapCoordinate dest = currentMap.GetClosestMapCoordinateAlongDirection(origin, direction);

                if (dest != null)
                {
                    path.Add(dest.Pos);
                }
                else
                {
                    path.Add(origin.Pos);
                }
            }
        }

        public void FindPathImmediate(PathfindingMapCoordinate origin, PathfindingMapCoordinate dest, AgentAlignmentEnum destAlignment, PathfindingPath path)
        {

            if (currentMap != null)
            {
                path.Clear();

                // Routes to the closest coordinate the map reports for dest, not to dest itself.
                PathfindingMapCoordinate tempClosest = currentMap.GetClosestMapCoordinate(origin, dest);
                path.SetEndAlignment(destAlignment);

                // With line of sight the path is one straight segment to that coordinate.
                if (currentMap.IsInLineOfSight(origin, tempClosest))
                {
                    path.Add(tempClosest.Pos);
                }
                else
                {
                    // The PathFinder is built for this origin and goal pair, since its
                    // FindPathImmediate takes no arguments.
                    PathFinder pathFinder = currentMap.GetPathFinder(origin, tempClosest);

                    if (pathFinder == null)
                    {
                        path.Add(origin.Pos);
                    }
                    else
                    {

                        Vector3[] points = pathFinder.FindPathImmediate();

                        // With no points found the path holds only the origin, so the agent stays put.
                        if (points != null && points.Length > 0)
                        {
                            foreach (Vector3 v in points)
                            {
                                path.Add(v);
                            }
                        }
                        else
                        {
                            path.Add(origin.Pos);
                        }
                    }
                }
            }
        }



        public PathfindingMapCoordinate GetMapCoordinate(Vector3 dest)
        {
            if (currentMap != null)
            {
                return currentMap.GetMapCoordinate(dest);
            }

            // Null when no map is set.
            return null;
        }

        public void SetPathFindingMap(PathfindingMap map)
        {
            // Assigning the current map again does nothing and raises no event; assigning null
            // deactivates the old map and still raises it.
            if (currentMap != map)
            {
                if (currentMap != null)
                {
                    currentMap.DeactivateMap();
                }

                currentMap = map;

                if (currentMap != null)
                {
                    currentMap.ActivateMap();
                }

                if (PathfindingMapChangedEvent != null)
                {
                    PathfindingMapChangedEvent();
                }

            }

        }

    }
}
