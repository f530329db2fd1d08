/*
 * A serializable pair of a world position and an agent alignment, with an empty constructor for
 * serialization and a copy constructor.
 */
using System;
using UnityEngine;

namespace ZalveTec.AI
{
    [Serializable]
    public class AlignedPosition
    {
        public Vector3 position;
        public AgentAlignmentEnum alignment;

        public AlignedPosition() { }

        public AlignedPosition(Vector3 position, AgentAlignmentEnum alignment)
        {
            this.position = position;
            this.alignment = alignment;
        }

        /// <summary>
        /// Copies both fields; other must not be null.
        /// </summary>
        public AlignedPosition(AlignedPosition other)
        {
            this.position = other.position;
            this.alignment = other.alignment;
        }
    }
}
