/*
 * Expression asset whose value is a float, taken from its result element once the element list has
 * been initialized.
 */
using UnityEngine;

namespace ZalveTec.Expressions {
    public class CBFloatExpressionData : CBExpressionData
    {
        [SerializeField][ReadOnly]
        private CBFloatResultElement result;

        public override string ValueToString()
        {
            return GetValue().ToString();
        }

        public float GetValue()
        {
            initialize();
            return result.GetValue();
        }
    }
}
