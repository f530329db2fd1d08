/*
 * Holds one value of type bool, float, int or string, with ValueType naming which of the four
 * slots is active, and compares two variants under a comparison operator. Each property setter
 * switches ValueType to its own type, so writing through a property changes the active type while
 * the other slots keep whatever they held. Constructors set the active slot through its property
 * and zero the rest. Comparison first requires matching types, then applies that type's operator
 * rules, comparing floats approximately.
 */
using System;
using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// Serializable with public fields, so Unity stores ValueType and all four slots, including
    /// inactive ones.
    /// </summary>
    [Serializable]
    public class Variant
    {        
        /// <summary>
        /// Passing null throws when ValueType is read. For Any or an unknown type no setter runs,
        /// so ValueType keeps its default value instead of copying other's type, and all slots stay
        /// empty.
        /// </summary>
        public Variant(Variant other)
        {
            boolValue = false;
            floatValue = 0.0f;
            intValue = 0;
            stringValue = string.Empty;

            switch (other.ValueType)
            {
                case VariantTypeEnum.Bool:
                    this.BoolValue = other.boolValue;
                    break;
                case VariantTypeEnum.Float:
                    this.FloatValue = other.floatValue;
                    break;
                case VariantTypeEnum.Int:
                    this.IntValue = other.intValue;
                break;
                case VariantTypeEnum.String:
                    this.StringValue = other.stringValue;
                break;
                default:
                break;
            }
        }

        /// <summary>
        /// ValueType becomes Bool through the property, and the other slots are set to zero or
        /// empty.
        /// </summary>
        public Variant(bool initialValue)
        {
            this.BoolValue = initialValue;

            floatValue = 0.0f;
            intValue = 0;
            stringValue = string.Empty;
        }

        public Variant(float initialValue)
        {            
            this.FloatValue = initialValue;

            boolValue = false;
            intValue = 0;
            stringValue = string.Empty;
        }

        public Variant(int initialValue)
        {
            this.IntValue = initialValue;

            boolValue = false;
            floatValue = 0.0f;
            stringValue = string.Empty;
        }

        public Variant(string initialValue)
        {            
            this.StringValue = initialValue;

            boolValue = false;
            floatValue = 0.0f;
            intValue = 0;   
        }

        /// <summary>
        /// Getters return the slot regardless of ValueType: after IntValue = 5 then FloatValue = 2,
        /// ValueType is Float yet IntValue still returns 5.
        /// </summary>
        public bool BoolValue
        {
            get
            {
                return boolValue;
            }
            set
            {
                ValueType = VariantTypeEnum.Bool;
                boolValue = value;
            }
        }

        public float FloatValue
        {
            get
            {
                return floatValue;
            }
            set
            {
                ValueType = VariantTypeEnum.Float;
                floatValue = value;
            }
        }

        public int IntValue
        {
            get
            {
                return intValue;
            }
            set
            {
                ValueType = VariantTypeEnum.Int;
                intValue = value;
            }
        }

        public string StringValue
        {
            get
            {
                return stringValue;
            }
            set
            {
                ValueType = VariantTypeEnum.String;
                stringValue = value;
            }
        }

        /// <summary>
        /// Mismatched types give false for every operator, even NotEqual, so an Int 1 and a Float 1
        /// are neither equal nor unequal here. Reading other.ValueType throws when other is null.
        /// </summary>
        public bool CompareTo(Variant other, ComparisonOperatorsEnum op)
        {
            if (this.ValueType != other.ValueType)
            {
                return false;
            }

            bool compareResult = false;

            switch (other.ValueType)
            {
                case VariantTypeEnum.Bool:

                // Bools support only Equal and NotEqual; ordering operators fall to default and
                // give false.
                switch (op)
                {
                    case ComparisonOperatorsEnum.Equal:
                        compareResult = this.BoolValue == other.BoolValue;
                        break;
                    case ComparisonOperatorsEnum.NotEqual:
                        compareResult = this.BoolValue != other.BoolValue;
                        break;
                    default:
                        break;
                }

                 break;
                case VariantTypeEnum.Float:
                 
                 // Float comparisons reuse the approximate helpers, so 1f and 1.0000001f count as
                 // Equal and not as Greater.
                 switch (op)
                {
                    case ComparisonOperatorsEnum.Equal:
                        compareResult = Float.Equal( this.FloatValue, other.FloatValue);
                        break;
                    case ComparisonOperatorsEnum.Greater:
                        compareResult = Float.Greater(this.FloatValue, other.FloatValue);
                        break;
                    case ComparisonOperatorsEnum.GreaterEqual:
                        compareResult = Float.GreaterEqual(this.FloatValue, other.FloatValue);
                        break;
                    case ComparisonOperatorsEnum.Less:
                        compareResult = Float.Smaller(this.FloatValue, other.FloatValue);
                        break;
                    case ComparisonOperatorsEnum.LessEqual:
                        compareResult = Float.SmallerEqual(this.FloatValue, other.FloatValue);
                        break;
                    case ComparisonOperatorsEnum.NotEqual:
                        compareResult = Float.UnEqual(this.FloatValue, other.FloatValue);
                        break;
                    default:
                        break;
                }
                    
                 break;
                case VariantTypeEnum.Int:

                // Ints are compared exactly, under all six operators.
                switch (op)
                {
                    case ComparisonOperatorsEnum.Equal:
                        compareResult = this.IntValue == other.IntValue;
                        break;
                    case ComparisonOperatorsEnum.Greater:
                        compareResult = this.IntValue > other.IntValue;
                        break;
                    case ComparisonOperatorsEnum.GreaterEqual:
                        compareResult = this.IntValue >= other.IntValue;
                        break;
                    case ComparisonOperatorsEnum.Less:
                        compareResult = this.IntValue < other.IntValue;
                        break;
                    case ComparisonOperatorsEnum.LessEqual:
                        compareResult = this.IntValue <= other.IntValue;
                        break;
                    case ComparisonOperatorsEnum.NotEqual:
                        compareResult = this.IntValue != other.IntValue;
                        break;
                    default:
                        break;
                }

                 break;
                case VariantTypeEnum.String:
                    
                // Strings support only equality, using C#'s ordinal, case-sensitive string ==;
                // Greater or Less on strings gives false.
                switch (op)
                {
                    case ComparisonOperatorsEnum.Equal:
                        compareResult = this.StringValue == other.StringValue;
                        break;
                    case ComparisonOperatorsEnum.NotEqual:
                        compareResult = this.StringValue != other.StringValue;
                        break;
                    default:
                        break;
                }

                 break;
                // Two Any variants pass the type check but never compare true.
                case VariantTypeEnum.Any:                    
                default:
                 break;
            }

            return compareResult;
        }

        /// <summary>
        /// Formats only the active slot; Any or an unknown type gives an empty string, and floats
        /// and ints use the current culture's formatting.
        /// </summary>
        public override string ToString()
        {
            string stringVal = string.Empty;

            switch (ValueType)
            {
                case VariantTypeEnum.Bool:
                    stringVal = boolValue.ToString();
                    break;
                case VariantTypeEnum.Float:
                    stringVal = floatValue.ToString();
                    break;
                case VariantTypeEnum.Int:
                    stringVal = intValue.ToString();
                    break;
                case VariantTypeEnum.String:
                    stringVal = stringValue.ToString();
                    break;
                default:
                    break;
            }

            return stringVal;
        }

        /// <summary>
        /// Writing these public fields directly bypasses the setters, so ValueType is not updated
        /// and can disagree with the slot just written.
        /// </summary>
        public VariantTypeEnum ValueType;
     
        public bool boolValue;
        public float floatValue;
        public int intValue;
        public string stringValue;
    }
}
