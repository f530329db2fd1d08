using UnityEngine;

namespace ZalveTec.Extensions
{
    public static class BoundsExtensions
    {
        // Calculates the new Bounds for the inner Bounds within the outer Bounds.
        public static Bounds RestrictBounds(this Bounds outerBounds, Bounds innerBounds)
        {
            // Use Bounds with the same volume as innerBounds
            Bounds newBounds = new Bounds(innerBounds.center, innerBounds.size);

            // Which is not inside outerBounds
            if (!outerBounds.Contains(newBounds.min) || !outerBounds.Contains(newBounds.max))
            {
                // Push the whole area into outerBounds
                newBounds.center += outerBounds.getMin(newBounds) - newBounds.min;
                // Shift in by how far min sits below the outer min, then back by how far max
                // exceeds the outer max. With outer 0..10 and inner 8..12, the first shift is 0
                // and the second is 2, giving 6..10.
                newBounds.center -= newBounds.max - outerBounds.getMax(newBounds);

                // If extend are bigger than outerBounds' restrict it
                if (!outerBounds.Contains(newBounds.min) || !outerBounds.Contains(newBounds.max))
                {
                    // Still outside only when inner is larger than outer on some axis. The box is
                    // then clipped to the outer limits, so -1..11 inside 0..10 ends as 0..10.
                    newBounds.SetMinMax(outerBounds.getMin(newBounds), outerBounds.getMax(newBounds));
                }
            }

            return newBounds;
        }

        /// <summary>
        /// Per axis, the larger of the two minimums.
        /// </summary>
        private static Vector3 getMin(this Bounds bounds, Bounds otherBounds)
        {
            Vector3 v1 = bounds.min, v2 = otherBounds.min;

            return new Vector3()
            {
                x = (v1.x < v2.x) ? v2.x : v1.x,
                y = (v1.y < v2.y) ? v2.y : v1.y,
                z = (v1.z < v2.z) ? v2.z : v1.z
            };
        }
        /// <summary>
        /// Per axis, the smaller of the two maximums.
        /// </summary>
        private static Vector3 getMax(this Bounds bounds, Bounds otherBounds)
        {
            Vector3 v1 = bounds.max, v2 = otherBounds.max;

            return new Vector3()
            {
                x = (v1.x > v2.x) ? v2.x : v1.x,
                y = (v1.y > v2.y) ? v2.y : v1.y,
                z = (v1.z > v2.z) ? v2.z : v1.z
            };
        }

        public static void print(this Bounds bounds, string desc)
        {
            Debug.Log(string.Format("{0} - Min: {1}, Max: {2}, Size: {3}", desc, bounds.min, bounds.max, bounds.size));
        }
    }
}
