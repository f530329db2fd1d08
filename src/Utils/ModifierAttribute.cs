/*
 * Declares a marker attribute that has no data, and an abstract base for modifier attributes.
 */
using UnityEngine;

namespace ZalveTec.Utils {
    public class ExecutePropertyModifierAttribute : PropertyAttribute {
        public ExecutePropertyModifierAttribute() {
        }
    }

    public abstract class PropertyModifierAttribute : PropertyAttribute {
        protected PropertyModifierAttribute() {
        }
    }

    /// <summary>
    /// Holds a property name, a string format and a list of property field names. All three are
    /// private readonly fields set only by the constructor, so code that reads them has to use
    /// reflection.
    /// </summary>
    public class SetStringPropertyModifierAttribute : PropertyModifierAttribute {
        private readonly string propertyName;
        private readonly string stringFormat;
        private readonly string[] propertyFields;

        public SetStringPropertyModifierAttribute(string propertyName, string stringFormat,
            params string[] propertyFields) {
            this.propertyName = propertyName;
            this.stringFormat = stringFormat;
            this.propertyFields = propertyFields;
        }
    }
}
