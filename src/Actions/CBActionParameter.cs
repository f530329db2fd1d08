using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Abstract base for parameters used in actions.
    /// </summary>
    public abstract class CBActionParameter : ScriptableObject
    {
        /// <summary>
        /// Text shown for the parameter: constants give their value, and the time parameter gives a
        /// placeholder.
        /// </summary>
        public abstract string ToStringDescription();
    }
}
