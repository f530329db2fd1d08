/*
 * Expression asset whose value is a string, taken from its result element after the base class has
 * initialized the elements.
 */
using UnityEngine;

namespace ZalveTec.Expressions {
    public class CBStringExpressionData : CBExpressionData
    {
        [SerializeField]
        [ReadOnly]
        private CBStringResultElement result;

        public override string ValueToString()
        {
            return GetValue().ToString();
        }

        public string GetValue()
        {
            initialize();
            return result.GetValue();
        }
    }
}
