using UnityEngine;
using ZalveTec.Nodes;
using ZalveTec.GameLogic;

namespace ZalveTec.Expressions
{
    /// <summary>
    /// Float node that returns a new random value between two float inputs on every read.
    /// </summary>
    [CBExpressionMenuEntry("Random/Random Float")]
    public class RandomFloatElement : CBFloatElement
    {
        [SerializeField][ReadOnly][CBNodeInput]
        private CBFloatElement minVal = null;

        [SerializeField][ReadOnly][CBNodeInput]
        private CBFloatElement maxVal = null;

        public override float GetValue()
        {
            if(minVal != null && maxVal != null)
            {
                float min = minVal.GetValue();
                float max = maxVal.GetValue();
                // Scales Unity's Random.value, which lies in 0 to 1, across the range. With min 2,
                // max 6 and a draw of 0.5 the result is 4. Both bounds are read again on each
                // call.
                return min + Random.value * (max - min);
            } else
            {
                // If either bound is unconnected the node gives 0.
                return 0f;
            }
        }

        [CBNodeOutput]
        public CBFloatElement Output()
        {
            return this;
        }

    }

}
