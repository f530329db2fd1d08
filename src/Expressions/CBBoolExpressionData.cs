/*
 * Expression asset whose value is a bool, read from its result element after the base class has
 * initialized the element list once.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Expressions {
    public class CBBoolExpressionData : CBExpressionData
    {
        [SerializeField][ReadOnly]
        private CBBoolResultElement result;
        

        public override string ValueToString()
        {
            return GetValue().ToString();
        }

        public bool GetValue()
        {
            initialize();
            return result.GetValue();
        }
    }
}
