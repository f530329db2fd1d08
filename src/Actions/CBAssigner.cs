/*
 * Base for assigner assets that run a parameterless Execute. It comes with a name attribute that
 * labels each kind, and an empty assigner whose Execute does nothing.
 */
namespace ZalveTec.Actions
{
    using ZalveTec.Variables;
    using System;
    using UnityEngine;

    public class CBAssignerNameAttribute : System.Attribute
    {
        public readonly string Name;

        public CBAssignerNameAttribute(string name)
        {
            Name = name;
        }
    }

    public abstract class CBAssigner : ScriptableObject
    {
        public abstract void Execute();
    }

    [CBAssignerName("Empty")]
    public class CBEmptyAssigner : CBAssigner
    {
        public override void Execute()
        {
        }
    }
}
