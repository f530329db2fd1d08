/*
 * Compares two booleans with an equality or inequality operator chosen at runtime.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public static class Bool
    {
        public static bool Compare(bool a, bool b, ComparisonOperatorsBoolEnum op)
        {
            bool returnVal = false;

            switch (op)
            {
                case ComparisonOperatorsBoolEnum.Equal:
                    returnVal = a == b;
                    break;
                case ComparisonOperatorsBoolEnum.NotEqual:
                    returnVal = a != b;
                    break;
                // Any other operator value yields false rather than throwing.
                default:
                    break;
            }

            return returnVal;
        }
    }
}
