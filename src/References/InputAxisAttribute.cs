/*
 * Property attribute allowed on fields, with no data of its own.
 */
using System;
using UnityEngine;

namespace ZalveTec.References
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InputAxisAttribute : PropertyAttribute { }
}
