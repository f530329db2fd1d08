/*
 * Inspector-edited ordered list of waypoints that agents follow in turn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.AI
{
    public class WaypointPath : MonoBehaviour
    {
        [SerializeField]
        private List<Waypoint> corners;

        public List<Waypoint> Corners
        {
            get
            {
                // Returns the list itself, not a copy.
                return corners;
            }
        }

        public Waypoint End
        {
            get
            {
                // Throws when the list is empty.
                return corners[corners.Count - 1];
            }
        }

    }
}
