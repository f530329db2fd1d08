/*
 * Marker attribute allowed on fields only.
 */
using System;

namespace ZalveTec.Nodes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInNodeInspectorAttribute : Attribute { }
}
