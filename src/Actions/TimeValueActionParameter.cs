using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// A action parameter returning a String value created from a description and
    /// a time value.
    /// </summary>
    [CBActionParameterName("Current Time")]
    public class TimeValueActionParameter : CBActionParameter, CBStringActionParameter
    {
        [SerializeField]
        private string description;

        public string GetStringValue()
        {
            // Time.time is the time at the start of the current frame, so calls within one frame
            // return the same text.
            return string.Format("{0}: {1}", description, Time.time);
        }

        public override string ToStringDescription()
        {
            // The editor description shows a placeholder instead of the current time.
            return string.Format("{0}: 'Time'", description);
        }
    }
}
