/*
 * Converts between 2D directions and eight compass alignments, where +x is Right, +y is Back and
 * -y is Front, and ranks all eight alignments by how closely each matches a direction.
 * GetAlignment indexes compassAlignment by angle, while GetDirection and the ranking use
 * compassAngles, so both tables must place each alignment at the same angle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.AI
{
    public static class AgentAlignmentExtensions
    {
        /// <summary>
        /// Shared scratch list, cleared at the start of each GetPrioritisedAlignments call.
        /// </summary>
        private static List<AgentAlignmentSortingData> alignmentSortingDataCache = new List<AgentAlignmentSortingData>();

        private static readonly AgentAlignmentEnum[] compassAlignment = {   AgentAlignmentEnum.Right,
                                                                        AgentAlignmentEnum.DiagonalBackRight,

                                                                        AgentAlignmentEnum.Back,
                                                                        AgentAlignmentEnum.DiagonalBackLeft,

                                                                        AgentAlignmentEnum.Left,
                                                                        AgentAlignmentEnum.DiagonalFrontLeft,

                                                                        AgentAlignmentEnum.Front,
                                                                        AgentAlignmentEnum.DiagonalFrontRight
                                                                        };

        private static readonly Dictionary<int, Vector3> compassAngles = new Dictionary<int, Vector3>()
    {
        {(int)AgentAlignmentEnum.Right, Vector3.right},
        {(int)AgentAlignmentEnum.DiagonalBackRight, new Vector3 (1,1).normalized},

        {(int)AgentAlignmentEnum.Back, Vector3.up},
        {(int)AgentAlignmentEnum.DiagonalBackLeft, new Vector3 (-1,1).normalized},

        {(int)AgentAlignmentEnum.Left, Vector3.left},
        {(int)AgentAlignmentEnum.DiagonalFrontLeft, new Vector3 (-1,-1).normalized},

        {(int)AgentAlignmentEnum.Front, Vector3.down},
        {(int)AgentAlignmentEnum.DiagonalFrontRight, new Vector3 (1,-1).normalized}
    };

        public static AgentAlignmentEnum GetAlignment(this Vector2 direction)
        {
            // Atan2 yields an angle in (-pi, pi]; scaled to eighths and shifted by 8 it lies in
            // (4, 12], and mod 8 gives 0..7 counter-clockwise from +x. For (0,1): 2 + 8 = 10, mod
            // 8 is 2, Back; a zero vector gives angle 0, Right.
            int index = Mathf.RoundToInt(8f * Mathf.Atan2(direction.y, direction.x) / (2 * Mathf.PI) + 8) % 8;
            return compassAlignment[index];
        }

        public static AgentAlignmentEnum GetAlignment(this Vector3 direction)
        {
            // Only x and y decide the result.
            return GetAlignment((Vector2)direction);
        }

        private struct AgentAlignmentSortingData
        {
            public readonly int alignment;
            public readonly float angleDiff;

            public AgentAlignmentSortingData(int alignment, float angleDiff)
            {
                this.alignment = alignment;
                this.angleDiff = angleDiff;
            }
        }


        public static void GetPrioritisedAlignments(this Vector3 direction, ref Queue<AgentAlignmentEnum> prioritisedAlignments)
        {

            if (prioritisedAlignments == null)
            {
                prioritisedAlignments = new Queue<AgentAlignmentEnum>();
            }

            alignmentSortingDataCache.Clear();

            foreach (KeyValuePair<int, Vector3> k in compassAngles)
            {

                // Every compass vector has length 1, so this distance orders alignments by
                // descending dot product with direction, whatever its length. For (1,0,0): Right
                // 0, the two right diagonals about 0.59, Back and Front 2.
                alignmentSortingDataCache.Add(new AgentAlignmentSortingData(k.Key, ((k.Value - direction).sqrMagnitude)));
            }

            // List.Sort is unstable, so alignments at equal distance may come out in either order.
            alignmentSortingDataCache.Sort((e1, e2) =>
            {
                return e1.angleDiff.CompareTo(e2.angleDiff);
            });

            prioritisedAlignments.Clear();

            foreach (AgentAlignmentSortingData d in alignmentSortingDataCache)
            {
                prioritisedAlignments.Enqueue((AgentAlignmentEnum)d.alignment);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for any value outside the eight table keys.
        /// </summary>
        public static Vector3 GetDirection(this AgentAlignmentEnum alignment)
        {
            return compassAngles[(int)alignment];
        }
    }
}
