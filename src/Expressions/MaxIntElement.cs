/*
 * Integer node giving the larger of its two inputs, recomputed on each read. For example, 3 and 7
 * yield 7.
 */
using UnityEngine;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Operators/Max Int")]
    public class MaxIntElement : CBIntElement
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
            if (intA != null && intB != null)
            {
                // Both inputs are evaluated on every call, then compared with Mathf's integer Max
                // overload.
                return Mathf.Max(intA.GetValue(), intB.GetValue());
            }
            else
            {
                // If either input is unconnected the result is 0, even when the other input is
                // larger or negative.
                return 0;
            }
        }
    }

}
