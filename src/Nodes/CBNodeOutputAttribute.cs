/*
 * Marker for methods that supply a node's output.
 */
using System;

namespace ZalveTec.Nodes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CBNodeOutputAttribute : Attribute { }
}
