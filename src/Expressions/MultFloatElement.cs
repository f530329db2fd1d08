/*
 * Float node that multiplies its two inputs, so 2.5 and 4 give 10.
 */
using UnityEngine;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Operators/Multiply Floats")]
    public class MultFloatElement : CBFloatElement
    {
        [SerializeField][ReadOnly][CBNodeInput]
        private CBFloatElement floatA;

        [SerializeField][ReadOnly][CBNodeInput]
        private CBFloatElement floatB;

        [CBNodeOutput]
        public CBFloatElement Output()
        {
            return this;
        }

        public override float GetValue()
        {
            // If either input is missing the product is 0, not the value of the input that is
            // connected.
            if (floatA != null && floatB != null)
            {
                return floatA.GetValue() * floatB.GetValue();
            }
            else
            {
                return 0;
            }
        }
    }
}
