using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// A action parameter returning a constant String value.
    /// </summary>
    [CBActionParameterName("Constant String")]
    public class CBConstantStringParameter : CBActionParameter, CBStringActionParameter
    {
        [SerializeField]
        private string constValue;

        public string GetStringValue()
        {
            return constValue;
        }

        public override string ToStringDescription()
        {
            // This also writes an empty string back into the field, so a null value shows as a
            // pair of empty quotes.
            if (constValue == null)
            {
                // make sure there is a string value
                constValue = string.Empty;
            }
            // The quotes set string constants apart from numeric and bool descriptions.
            return "\"" + constValue + "\"";
        }
    }
}
