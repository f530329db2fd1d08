/*
 * Holds the single point and facing an agent is currently moving to, plus a flag saying whether
 * there is one; a new instance starts cleared.
 */
using UnityEngine;

namespace ZalveTec.AI
{
    public class NavAgentDestination
    {
        private Vector3 coords;
        private AgentAlignmentEnum alignment;
        private bool cleared;

        public NavAgentDestination()
        {
            cleared = true;
        }

        public void Set(Vector3 coords, AgentAlignmentEnum alignment)
        {
            this.coords = coords;
            this.alignment = alignment;

            cleared = false;
        }

        /// <summary>
        /// Only resets the flag; Coords and Alignment keep their last values and mean something
        /// only while IsClear is false.
        /// </summary>
        public void Clear()
        {
            cleared = true;
        }

        public bool IsClear()
        {
            return cleared;
        }

        public AgentAlignmentEnum Alignment
        {
            get
            {
                return alignment;
            }
        }

        public Vector3 Coords
        {
            get
            {
                return coords;
            }
        }
    }
}
