/*
 * Turns one local axis of a Transform into a world direction, or into a plane through the
 * Transform's position.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    [System.Serializable]
    public class Direction
    {
        public enum Axis
        {
            Up, Forward, Right
        }

        /// <summary>
        /// MUST NOT BE NULL
        /// </summary>
        public Transform point;
        public Axis axis;

        public Vector3 GetDirection()
        {
            // Forward is the fallback for any axis value outside the three named cases.
            Vector3 dir = point.forward;
            switch (axis)
            {
                case Axis.Up:
                    dir = point.up;
                    break;
                case Axis.Forward:
                    dir = point.forward;
                    break;
                case Axis.Right:
                    dir = point.right;
                    break;
            }

            return dir;
        }

        public Plane ConvertToPlane()
        {
            // The chosen axis becomes the plane's normal, so the plane is perpendicular to it.
            return new Plane(GetDirection(), point.position);
        }
    }

}
