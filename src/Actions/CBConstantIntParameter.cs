/*
 * Serves a serialized int as a constant parameter that can be read as an int or a float; writing
 * through SetIntValue always throws.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// A action parameter returning a constant Int value.
    /// </summary>
    [CBActionParameterName("Constant Int")]
    public class CBConstantIntParameter : CBActionParameter, CBIntActionParameter, CBFloatActionParameter
    {
        [SerializeField]
        private int constValue;

        public float GetFloatValue()
        {
            // Implicit conversion to float; values beyond 2^24 can round, for example 16777217
            // becomes 16777216.
            return constValue;
        }

        public int GetIntValue()
        {
            return constValue;
        }

        public void SetIntValue(int value)
        {
            throw new System.InvalidOperationException("Setting constant parameters is not supported.");
        }

        public override string ToStringDescription()
        {
            return constValue.ToString();
        }
    }
}
