using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// A Scriptable Object that just contains comments that shows up as CBStatement
    /// </summary>
    [CBStatementMenuEntry("Comment")]
    public sealed class CBComment : CBActionStatement
    {
        /// <summary>
        /// Editor-only text; it has no effect at runtime.
        /// </summary>
        [SerializeField]
        private string commentString;

        public sealed override CBStatementTypeEnum GetStatementType() { return CBStatementTypeEnum.Comment; }
    }
}
