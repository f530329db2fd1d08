/*
 * Node that takes an integer input but outputs a float: the reciprocal of that input.
 */
using UnityEngine;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Operators/Invert Int")]
    public class InvertIntElement : CBFloatElement
    {
        [SerializeField][ReadOnly][CBNodeInput]
        private CBIntElement intVal;

        [CBNodeOutput]
        public CBFloatElement Output()
        {
            return this;
        }

        public override float GetValue()
        {
            if (intVal != null)
            {
                int result = intVal.GetValue();
                if(result != 0)
                {
                    // The 1f literal forces float division, so an input of 4 gives 0.25 instead of
                    // integer 0. A zero or missing input gives 0.
                    return 1f / result;
                }
            }
            return 0;
        }
    }

}
