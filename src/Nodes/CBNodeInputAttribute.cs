/*
 * Marker for fields that act as a node's wired inputs.
 */
using System;

namespace ZalveTec.Nodes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class CBNodeInputAttribute : Attribute { }
}
