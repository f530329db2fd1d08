/*
 * Abstract scene component that PathfindingSystem queries: activated and deactivated as it becomes
 * or stops being the current map, and asked for map coordinates, the closest reachable coordinate,
 * line of sight and a PathFinder, where a null PathFinder leaves the agent at its origin.
 */
using UnityEngine;

namespace ZalveTec.AI
{
    public abstract class PathfindingMap : MonoBehaviour
    {
        public abstract void ActivateMap();
        public abstract void DeactivateMap();
        public abstract PathfindingMapCoordinate GetMapCoordinate(Vector3 dest);
        public abstract PathfindingMapCoordinate GetClosestMapCoordinate(PathfindingMapCoordinate origin, PathfindingMapCoordinate dest);
        public abstract PathfindingMapCoordinate GetClosestMapCoordinateAlongDirection(PathfindingMapCoordinate origin, Vector3 dir);
        public abstract bool IsInLineOfSight(PathfindingMapCoordinate origin, PathfindingMapCoordinate dest);
        public abstract PathFinder GetPathFinder(PathfindingMapCoordinate origin, PathfindingMapCoordinate dest);
    }
}
