using UnityEngine;

namespace ZalveTec.Utils
{
    public static class Math
    {
        /// <summary>
        /// Moves n toward target by a units per second, scaled by Time.deltaTime, and never
        /// overshoots. With n = 0, target = 1, a = 10 and deltaTime 0.2, the step is 2, so the
        /// result is 1.
        /// </summary>
        public static float IncrementTowards(float n, float target, float a)
        {
            if (n == target)
            {
                return n;
            }
            else
            {
                var dir = Mathf.Sign(target - n); // must n be increased or decreased to get closer to target
                n += a * Time.deltaTime * dir;
                // If the step passed target, the sign of (target - n) has flipped and target is
                // returned. Landing exactly on target gives Sign(0) = 1, which only matches a
                // rising direction.
                return (dir == Mathf.Sign(target - n)) ? n : target; // if n has now passed target then return target
            }
        }

        /// <summary>
        /// Clamps t to [min, max]; if min &gt; max, the result is min.
        /// </summary>
        public static float MinMax(float min, float max, float t)
        {
            return Mathf.Max(min, Mathf.Min(max, t));
        }

        /// <summary>
        /// 2 ranges symmetrical around the value 'center'.
        /// The 1st range starts at center and goes up to center+range.
        /// The 2nd range starts at center-range and goes up to center.
        /// The parameter 'value' is checked if it is in one of those ranges.
        /// If it is in one of those ranges the result is a number in [0, 1] marking the percentage of where it is.
        /// If it is outside the ranges the result is 0.
        /// </summary>
        /// <param name="center">Point of symmetry of the ranges.</param>
        /// <param name="range">Extend of the ranges.</param>
        /// <param name="value">The value that should be evaluated.</param>
        /// <returns>Percentage of value's position in the ranges.</returns>
        public static float SymmetricalRangedInverseLerp(float center, float range, float value)
        {
            // A zero range returns 0 and avoids dividing by zero. A negative range also returns 0,
            // because relValue is never below it.
            if (range != 0f)
            {
                float relValue = Mathf.Abs(center - value);
                if (relValue < range)
                {
                    // Gives 1 at center and falls linearly to 0 at the range edge. With center 5,
                    // range 2 and value 6, the result is 0.5.
                    return 1 - Mathf.Clamp01(relValue / range);
                }
            }
            return 0f;
        }
    }
}
