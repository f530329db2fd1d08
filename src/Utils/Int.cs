using UnityEngine;

namespace ZalveTec.Utils
{
    public static class Int
    {
        /// <summary>
        /// Operators not handled here return false.
        /// </summary>
        public static bool Compare(this int a, int b, ComparisonOperatorsEnum op)
        {
            bool returnVal = false;

            switch (op)
            {
                case ComparisonOperatorsEnum.Equal:
                    returnVal = a == b;
                    break;
                case ComparisonOperatorsEnum.Greater:
                    returnVal = a > b;
                    break;
                case ComparisonOperatorsEnum.GreaterEqual:
                    returnVal = a >= b;
                    break;
                case ComparisonOperatorsEnum.Less:
                    returnVal = a < b;
                    break;
                case ComparisonOperatorsEnum.LessEqual:
                    returnVal = a <= b;
                    break;
                case ComparisonOperatorsEnum.NotEqual:
                    returnVal = a != b;
                    break;
                default:
                    break;
            }

            return returnVal;
        }

        // Clamps the value between the specified min and max. If the value exceeds the max it will be returned as the max, and if it is below the min it will be returned as the min.
        public static int Clamp(int value, int min, int max)
        {
            if (value > max)
            {
                return max;
            }
            else if (value < min)
            {
                return min;
            }
            
            return value;
        }

        // Keeps the value between the specified min and max. If the value exceeds the max it will be returned as the specified min. If the value exceeds the min it will be returned as the specified max.
        public static int Repeat(int value, int min, int max)
        {
            if (value > max)
            {
                return min;
            }
            else if (value < min)
            {
                return max;
            }

            return value;
        }
    }
}
