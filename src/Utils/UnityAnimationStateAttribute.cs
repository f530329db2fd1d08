using UnityEngine;

namespace ZalveTec.Utils {
    /// <summary>
    /// Given a field with the type 'Animation', use this attribute to search the object for all 'AnimationState' objects to display in a popup.
    /// </summary>
    public class UnityAnimationStateAttribute : PropertyAttribute {
        /// <summary>
        /// Name of the field holding the Animation whose states fill the popup.
        /// </summary>
        public readonly string dataField;

        public UnityAnimationStateAttribute(string dataField) {
            this.dataField = dataField;
        }
    }
}
