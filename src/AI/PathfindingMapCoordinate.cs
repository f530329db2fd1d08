/*
 * Serializable reference type pairing a position with a component id; ComponentId is -1 when no
 * component was given. Being a class, it is shared by reference when assigned.
 */
using UnityEngine;

namespace ZalveTec.AI
{

    [System.Serializable]
    public class PathfindingMapCoordinate
    {
        public Vector3 Pos;
        public int ComponentId;

        public PathfindingMapCoordinate()
        {
            Pos = Vector3.zero;
            ComponentId = -1;
        }

        public PathfindingMapCoordinate(Vector3 pos)
        {
            Pos = pos;
            ComponentId = -1;

        }

        public PathfindingMapCoordinate(Vector3 pos, int component)
        {
            Pos = pos;
            ComponentId = component;
        }
    }
}
