/*
 * Serves a serialized float as a constant parameter that can be read as a float or an int; writing
 * through SetIntValue always throws.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// A action parameter returning a constant Float value.
    /// </summary>
    [CBActionParameterName("Constant Float")]
    public class CBConstantFloatParameter : CBActionParameter, CBIntActionParameter, CBFloatActionParameter
    {
        [SerializeField]
        private float constValue;

        public float GetFloatValue()
        {
            return constValue;
        }

        public int GetIntValue()
        {
            // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
            return (int)constValue;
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
