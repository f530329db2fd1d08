/*
 * Stores a format string and any number of property field names on a serialized field. params lets
 * callers list the names inline.
 */
using UnityEngine;

namespace ZalveTec.Utils {
    public class FormatDisplayAttribute : PropertyAttribute {
        public readonly string format;
        public readonly string[] propertyFields;

        public FormatDisplayAttribute(string format, params string[] propertyFields) {
            this.format = format;
            this.propertyFields = propertyFields;
        }
    }
}
