/*
 * Ordered list of points with a cursor and a facing for the final point; the agent reads the
 * current point and its facing, then advances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.AI
{
    public class PathfindingPath
    {
        public List<Vector3> coords;

        private AgentAlignmentEnum endAlignment;

        private int index;

        /// <summary>
        /// Copies the array's points into a new list.
        /// </summary>
        public PathfindingPath(Vector3[] points)
        {
            coords = new List<Vector3>();

            for (int i = 0; i < points.Length; i++)
            {
                coords.Add(points[i]);
            }

            index = 0;
        }

        public PathfindingPath()
        {
            coords = new List<Vector3>();
            index = 0;
        }

        /// <summary>
        /// Keeps endAlignment; PathfindingSystem sets it again on each refill.
        /// </summary>
        public void Clear()
        {
            coords.Clear();
            index = 0;
        }

        public void Add(Vector3 coord)
        {
            coords.Add(coord);
        }

        public bool IsEmpty()
        {
            if (coords.Count == 0)
            {
                return true;
            }
            // Also true once the cursor passes the last point.
            return index >= coords.Count;
        }

        public void Next()
        {
            index++;
        }

        public void SetEndAlignment(AgentAlignmentEnum alignment)
        {
            endAlignment = alignment;
        }

        public Vector3 CurrentCoords
        {
            get
            {
                return coords[index];
            }
        }

        public AgentAlignmentEnum CurrentAlignment
        {
            get
            {
                // Only the last point uses endAlignment; earlier points face the next one, e.g.
                // from (0,0) to (0,2) the facing is Back.
                if (index == coords.Count - 1)
                {
                    return endAlignment;
                }

                return (coords[index + 1] - coords[index]).GetAlignment();
            }
        }
    }
}
