/*
 * Float node that gives the reciprocal of its input, so 4 yields 0.25.
 */
using UnityEngine;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Operators/Invert Float")]
    public class InvertFloatElement : CBFloatElement
    {
        [SerializeField][ReadOnly][CBNodeInput]
        private CBFloatElement floatVal;

        [CBNodeOutput]
        public CBFloatElement Output()
        {
            return this;
        }

        public override float GetValue()
        {
            if (floatVal != null)
            {
                float result = floatVal.GetValue();
                // A zero input and a missing input both give 0 instead of a division result.
                if (result != 0)
                {
                    return 1f / result;
                }
            }
            return 0;
        }
    }

}
