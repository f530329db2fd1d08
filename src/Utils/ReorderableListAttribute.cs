/*
 * Marks a field for list drawing, with label and relative-property options. Of the long
 * constructor's arguments, only the two label values and the two relative-property values are
 * stored, and that constructor always sets showLabel to true.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public class ReorderableListAttribute : PropertyAttribute
    {
        public readonly bool showLabel;

        public readonly bool useLabelProperty;

        public readonly string labelProperty;

        public readonly bool useRelativeProperty;

        public readonly string relativeProperty;

        public ReorderableListAttribute(bool showLabel)
        {
            // This constructor leaves useRelativeProperty false and relativeProperty null.
            this.showLabel = showLabel;

            useLabelProperty = false;
            labelProperty = string.Empty;
        }

        public ReorderableListAttribute(bool useLabelProperty = false, string labelProperty = "",
            bool useRelativeProperty = false, string relativeProperty = "",
            string displayedPropertyName = "", bool sortable = true, bool fixedSize = false, string entryTitleMemberName = "",
            bool listLabel = true, bool dataCanAppend = true, string header = "", bool alwaysIndex = false,
            string displayField = "", bool cloneExisting = true)
        {
            showLabel = true;

            this.useLabelProperty = useLabelProperty;
            this.labelProperty = labelProperty;
            this.useRelativeProperty = useRelativeProperty;
            this.relativeProperty = relativeProperty;
        }
    }
}
