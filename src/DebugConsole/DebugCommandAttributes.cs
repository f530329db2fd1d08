/*
 * Attributes that ConsoleController reads by reflection: a command's name and help text on the
 * class, and a marker on the fields that take arguments. Each attribute can appear once per
 * target.
 */
using System;
using UnityEngine;

namespace ZalveTec.DebugConsole {
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CBDebugCommandHelpStringAttribute : Attribute {
        public readonly string HelpString;
        public CBDebugCommandHelpStringAttribute(string helpString) {
            HelpString = helpString;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CBDebugCommandNameAttribute : Attribute {
        public readonly string Name;
        public CBDebugCommandNameAttribute(String name) {
            Name = name;
        }
    }

    /// <summary>
    /// Only non-public instance fields carrying this marker become parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class CBDebugCommandParameterAttribute : Attribute {
    }
}
