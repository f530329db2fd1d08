/*
 * Attaches replacement display text to a field. At most one is allowed per field, and the text is
 * readable through DisplayedText.
 */
using System;

namespace ZalveTec.Utils {
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DisplayAsAttribute : Attribute {
        public readonly string DisplayedText;

        public DisplayAsAttribute(string displayedText) {
            DisplayedText = displayedText;
        }
    }
}
