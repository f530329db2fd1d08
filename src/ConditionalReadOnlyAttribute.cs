/*
 * Attaches to a serialized field the name of a related property and a boolean state, both fixed
 * when the attribute is constructed.
 */
using UnityEngine;

public class ConditionalReadOnlyAttribute : PropertyAttribute {
    public readonly string relatedPropertyName;
    public readonly bool readOnlyState;

    public ConditionalReadOnlyAttribute(string relatedPropertyName, bool readOnlyState) {
        this.relatedPropertyName = relatedPropertyName;
        this.readOnlyState = readOnlyState;
    }
}
