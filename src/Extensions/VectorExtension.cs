/*
 * Extension and static helpers for Unity vectors: value copies, in-place copies, 2D/3D conversion,
 * angle measures and projection of a point onto a line as a parameter. The helpers share no state
 * and do not call each other.
 */
using UnityEngine;

namespace ZalveTec.Extensions
{
    public static class VectorExtension
    {
        public static Vector2 Clone(this Vector2 vector)
        {
            return new Vector2(vector.x, vector.y);
        }

        public static Vector3 Clone(this Vector3 vector)
        {
            return new Vector3(vector.x, vector.y, vector.z);
        }

        /// <summary>
        /// The ref receiver makes the call overwrite the caller's own variable rather than a copy.
        /// </summary>
        public static void Copy(this ref Vector2 vector, Vector2 other)
        {
            vector.x = other.x;
            vector.y = other.y;
        }

        public static void Copy(this ref Vector3 vector, Vector3 other)
        {
            vector.x = other.x;
            vector.y = other.y;
            vector.z = other.z;
        }
        
        public static Vector3 ToVector3(this Vector2 vector)
        {
            return new Vector3(vector.x, vector.y, 0);
        }

        /// <summary>
        /// Drops z.
        /// </summary>
        public static Vector2 ToVector2(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.y);
        }

        /// <summary>
        /// Expects both arguments normalized, so the dot product is the cosine; outside [-1, 1]
        /// Acos yields NaN. A vector along the normal gives acos 0 and returns 90; one lying in the
        /// plane gives 90 degrees and returns 0.
        /// </summary>
        public static float AngleVectorPlane(Vector3 vector, Vector3 normal)
        {
            float dot = Vector3.Dot(vector, normal);
            float acos = Mathf.Acos(dot);
            //map from [0, pi] radians to [0, 180] degrees and then to [-90, 90]
            return 90 - (acos*Mathf.Rad2Deg);
        }

        /// <summary>
        /// Returns degrees in [-180, 180]; the sign says whether v1×v2 points along n. For v1
        /// (1,0,0), v2 (0,1,0), n (0,0,1): atan2(1, 0) gives 90.
        /// </summary>
        public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
        {
                return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
        }
        
        /// <summary>
        /// Projects value onto line ab and returns the parameter, unclamped: 0 at a, 1 at b. For a
        /// (0,0,0), b (2,0,0), value (1,5,0): 2 / 4 gives 0.5. Equal a and b divide zero by zero.
        /// </summary>
        public static float InverseLerp(this Vector3 value, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            Vector3 av = value - a;
            return Vector3.Dot(av, ab) / Vector3.Dot(ab, ab);
        }

        public static float InverseLerp(this Vector2 value, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            Vector2 av = value - a;
            return Vector2.Dot(av, ab) / Vector2.Dot(ab, ab);
        }
    }
}
