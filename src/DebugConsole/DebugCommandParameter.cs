/*
 * Wraps the FieldInfo of one command field that ConsoleController fills from a typed argument.
 */
using System.Reflection;
using UnityEngine;

namespace ZalveTec.DebugConsole {
    public class DebugCommandParameter {
        protected FieldInfo field;

        public DebugCommandParameter(FieldInfo field) {
            this.field = field;
        }

        public FieldInfo Field {
            get { return field; }
        }
    }
}
