/*
 * Compares floats using Mathf.Approximately as equality, so nearly equal values count as equal
 * under all six operators. Compare dispatches to these operators when the choice is made at
 * runtime.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public static class Float
    {
        public static bool Compare(float a, float b, ComparisonOperatorsEnum op)
        {
            bool returnVal = false;

            switch (op)
            {
                case ComparisonOperatorsEnum.Equal:
                    returnVal = Float.Equal(a, b);
                    break;
                case ComparisonOperatorsEnum.Greater:
                    returnVal = Float.Greater(a, b);
                    break;
                case ComparisonOperatorsEnum.GreaterEqual:
                    returnVal = Float.GreaterEqual(a, b);
                    break;
                case ComparisonOperatorsEnum.Less:
                    returnVal = Float.Smaller(a, b);
                    break;
                case ComparisonOperatorsEnum.LessEqual:
                    returnVal = Float.SmallerEqual(a, b);
                    break;
                case ComparisonOperatorsEnum.NotEqual:
                    returnVal = Float.UnEqual(a, b);
                    break;
                // An unrecognized operator gives false.
                default:
                    break;
            }

            return returnVal;
        }

        public static bool SmallerEqual(float a, float b)
        {
            bool compareResult = true;

            // True when a is below b, or close enough to b to count as equal.
            return a < b || Mathf.Approximately(a, b) == compareResult;
        }

        public static bool Smaller(float a, float b)
        {
            // Excludes nearly equal values: for a = 1f and b = 1.0000001f, a < b holds but
            // Approximately is true, so this returns false while SmallerEqual returns true.
            return a < b && false == Mathf.Approximately(a, b);
        }

        public static bool GreaterEqual(float a, float b)
        {
            bool compareResult = true;

            return a > b || Mathf.Approximately(a, b) == compareResult;
        }

        /// <summary>
        /// Mirrors Smaller: values within Approximately's tolerance are not greater.
        /// </summary>
        public static bool Greater(float a, float b)
        {
            return a > b && false == Mathf.Approximately(a, b);
        }

        public static bool Equal(float a, float b)
        {
            return Mathf.Approximately(a, b);
        }

        public static bool UnEqual(float a, float b)
        {
            return !Equal(a, b);
        }
    }
}
