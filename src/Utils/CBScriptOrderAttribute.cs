/*
 * Stores an integer order on a class through an attribute. At most one is allowed per class, and
 * derived classes do not inherit it.
 */
using System;

namespace ZalveTec.Utils {
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CBScriptOrderAttribute : Attribute {
        private int order;

        public CBScriptOrderAttribute(int order) {
            this.order = order;
        }

        public int Order { get { return order; } }
    }
}
