/*
 * Integer node that subtracts its second input from its first, so the order of the inputs matters.
 */
using UnityEngine;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Operators/Substract Ints")]
    public class SubstractIntElement : CBIntElement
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
            if(intA != null && intB != null)
            {
                // With intA 7 and intB 3 the result is 4. Swapping the inputs gives -4.
                return intA.GetValue() - intB.GetValue();
            } else
            {
                // If either input is missing the result is 0.
                return 0;
            }
        }
    }

}
