/*
 * Tells which comparison operators a VariantTypeEnum supports. Float and Int map to a table
 * allowing all six operators; Bool, String, Any and any other value map to one allowing only Equal
 * and NotEqual. Both tables are shared static dictionaries returned as the same instances.
 * readonly only stops the fields from being reassigned, so a change to a returned dictionary is
 * seen by every later lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Utils
{
    public static class ValueTypeExtensions
    {
        public static System.Collections.Generic.Dictionary<ComparisonOperatorsEnum, bool> ComparisonOperators(this VariantTypeEnum vtype)
        {
            // An enum value with no case below keeps this string and bool table.
            var ops = StringAndBoolComparisonOperators;

            switch (vtype)
            {
                case VariantTypeEnum.Bool:
                    { ops = StringAndBoolComparisonOperators; }
                    break;
                case VariantTypeEnum.Float:
                    { ops = NumericComparisonOperators; }
                    break;
                case VariantTypeEnum.Int:
                    { ops = NumericComparisonOperators; }
                    break;
                case VariantTypeEnum.String:
                    { ops = StringAndBoolComparisonOperators; }
                    break;
                case VariantTypeEnum.Any:
                    { ops = StringAndBoolComparisonOperators; }
                    break;
            }

            return ops;
        }

        /// <summary>
        /// Every operator is listed, with false marking it as not allowed, so callers can go
        /// through all six keys for any type.
        /// </summary>
        public readonly static Dictionary<ComparisonOperatorsEnum, bool> StringAndBoolComparisonOperators = new Dictionary<ComparisonOperatorsEnum, bool>()
        {
            { ComparisonOperatorsEnum.Equal, true },
            { ComparisonOperatorsEnum.NotEqual, true },
            { ComparisonOperatorsEnum.Greater, false },
            { ComparisonOperatorsEnum.Less, false },
            { ComparisonOperatorsEnum.GreaterEqual, false },
            { ComparisonOperatorsEnum.LessEqual, false },
        };

        public readonly static Dictionary<ComparisonOperatorsEnum, bool> NumericComparisonOperators = new Dictionary<ComparisonOperatorsEnum, bool>()
        {
            { ComparisonOperatorsEnum.Equal, true },
            { ComparisonOperatorsEnum.NotEqual, true },
            { ComparisonOperatorsEnum.Greater, true },
            { ComparisonOperatorsEnum.Less, true },
            { ComparisonOperatorsEnum.GreaterEqual, true },
            { ComparisonOperatorsEnum.LessEqual, true },
        };
    }
}
