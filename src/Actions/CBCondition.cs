/*
 * A condition's display name attribute, and the abstract base for conditions that return a
 * boolean.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
    public class CBConditionNameAttribute : System.Attribute
    {
        public readonly string Name;

        public CBConditionNameAttribute(string name)
        {
            this.Name = name;
        }
    }

    public abstract class CBCondition : ScriptableObject
    {
        public abstract bool GetValue();
    }
}
