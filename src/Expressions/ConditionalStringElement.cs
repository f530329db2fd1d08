/*
 * String node that returns one of two string inputs, chosen by a bool input.
 */
using UnityEngine;
using ZalveTec.Nodes;
using ZalveTec.GameLogic;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Strings/Conditional String")]
    public class ConditionalStringElement : CBStringElement
    {
        [SerializeField][ReadOnly][CBNodeInput]
        private CBBoolElement Condition = null;
        [SerializeField][ReadOnly][CBNodeInput]
        private CBStringElement IfTrue = null;
        [SerializeField][ReadOnly][CBNodeInput]
        private CBStringElement IfFalse = null;

        [CBNodeOutput]
        public CBStringElement Output()
        {
            return this;
        }

        public override string GetValue()
        {
            // Condition is read first, and only the chosen branch is evaluated, so a random node
            // on the other branch is not rolled. Condition and the branch it selects must both be
            // connected when this runs.
            if (Condition.GetValue())
            {
                return IfTrue.GetValue();
            } else
            {
                return IfFalse.GetValue();
            }
        }
    }

}
