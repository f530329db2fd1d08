/*
 * Stores a System.Type on a serialized field, in a public field set by the constructor.
 */
using System;
using UnityEngine;

namespace ZalveTec.Utils {
    public class CBEnumPopupAttribute : PropertyAttribute {
        public Type EnumType;
        public CBEnumPopupAttribute(Type EnumType) {
            this.EnumType = EnumType;
        }
    }
}
