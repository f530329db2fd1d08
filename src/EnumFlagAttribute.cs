/*
 * Marks a field with a Unity PropertyAttribute that takes no arguments and stores no data.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute {
    public EnumFlagAttribute() { }
}
