/*
 * Expression asset whose value is an int, taken from its result element once the element list has
 * been initialized.
 */
using UnityEngine;

namespace ZalveTec.Expressions {
    public class CBIntExpressionData : CBExpressionData
    {
        [SerializeField][ReadOnly]
        private CBIntResultElement result;

        public override string ValueToString()
        {
            return GetValue().ToString();
        }

        public int GetValue()
        {
            initialize();
            return result.GetValue();
        }
    }
}
