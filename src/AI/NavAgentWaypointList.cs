/*
 * Walks a sequence of waypoints with a cursor, yielding each waypoint's map coordinate and the
 * facing to use on arrival there.
 */
using System.Collections.Generic;

namespace ZalveTec.AI
{

    public class NavAgentWaypointList
    {
        private List<Waypoint> waypoints;
        private int index;

        public NavAgentWaypointList()
        {
            Clear();
        }

        public void Set(WaypointPath waypointPath)
        {

            // Keeps the path's own Corners list rather than a copy, so edits to that list show
            // here.
            waypoints = waypointPath.Corners;
            index = 0;
        }

        public void Set(Waypoint waypoint)
        {
            waypoints = new List<Waypoint>();
            waypoints.Add(waypoint);
            index = 0;
        }

        public void Clear()
        {
            waypoints = null;
            index = 0;
        }

        public void Next()
        {
            index++;
        }

        public bool IsEmpty()
        {
            if (waypoints == null) return true;
            // Empty when unset or when the cursor has passed the last waypoint.
            return index >= waypoints.Count;
        }

        public PathfindingMapCoordinate CurrentCoords
        {
            get
            {
                return waypoints[index].MapCoordinate;
            }
        }

        public AgentAlignmentEnum CurrentAlignment
        {
            get
            {
                // The last waypoint supplies its own alignment; any earlier one faces toward the
                // next waypoint's position.
                if (index == waypoints.Count - 1)
                {
                    return waypoints[index].Alignment;
                }

                return ((waypoints[index + 1].MapCoordinate.Pos) - (waypoints[index].MapCoordinate.Pos)).GetAlignment();
            }
        }


    }
}
