/*
 * Serializable float interval whose Check tests the lower and upper bound separately, each
 * inclusive or exclusive according to its own flag, using the Float comparison helpers.
 */
using System;

namespace ZalveTec.Utils
{
    [Serializable]
    public class Interval
    {
        public bool Invert;
        public float LowerBound;
        public bool LowerInclude;
        public float UpperBound;
        public bool UpperInclude;

        public Interval(float lowerBound, float upperBound, bool invert = false, bool lowerInclude = false, bool upperInclude = false)
        {
            LowerBound = lowerBound;
            LowerInclude = lowerInclude;
            UpperBound = upperBound;
            UpperInclude = upperInclude;
            Invert = invert;
        }

        public bool Check(float value)
        {
            bool withinLowerBound = false;
            bool withinUpperBound = false;

            if (LowerInclude)
                withinLowerBound = Float.GreaterEqual(value, LowerBound);
            else
                withinLowerBound = Float.Greater(value, LowerBound);

            if (UpperInclude)
                withinUpperBound = Float.SmallerEqual(value, UpperBound);
            else
                withinUpperBound = Float.Smaller(value, UpperBound);

            // The value is inside only when both bound tests pass, and Invert then flips the
            // answer; for example, Interval(2, 5, invert: true).Check(7) fails the upper test and
            // returns true.
            if (withinLowerBound && withinUpperBound)
            {
                return !Invert;
            }

            return Invert;
        }
    }
}
