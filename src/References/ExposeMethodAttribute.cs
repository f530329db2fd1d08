/*
 * Marker attribute allowed on methods only.
 */
using System;

namespace ZalveTec.References
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExposeMethodAttribute : Attribute { }
}
