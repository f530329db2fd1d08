using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// A action parameter returning a constant Bool value.
    /// </summary>
    [CBActionParameterName("Constant Bool")]
    public class CBConstantBoolParameter : CBActionParameter, CBBoolActionParameter
    {
        [SerializeField]
        private bool constValue;

        public bool GetBoolValue()
        {
            return constValue;
        }

        /// <summary>
        /// bool.ToString gives "True" or "False".
        /// </summary>
        public override string ToStringDescription()
        {
            return constValue.ToString();
        }
    }
}
