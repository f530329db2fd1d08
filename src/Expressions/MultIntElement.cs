/*
 * Integer node giving the product of its two inputs, evaluated anew on each read. For example, 6
 * and 7 give 42.
 */
using UnityEngine;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Operators/Multiply Ints")]
    public class MultIntElement : CBIntElement
    {
        [SerializeField][ReadOnly][CBNodeInput]
        private CBIntElement intA;

        [SerializeField][ReadOnly][CBNodeInput]
        private CBIntElement intB;

        [CBNodeOutput]
        public CBIntElement Output()
        {
            return this;
        }

        public override int GetValue()
        {
            // Either input unconnected means a result of 0.
            if (intA != null && intB != null)
            {
                return intA.GetValue() * intB.GetValue();
            }
            else
            {
                return 0;
            }
        }
    }
}
