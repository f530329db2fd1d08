/*
 * Integer die node whose side count comes from another integer node instead of the inspector.
 */
using UnityEngine;
using ZalveTec.Nodes;
using ZalveTec.GameLogic;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Random/Roll Variable Die")]
    public class VariableDieElement : CBIntElement
    {
        [SerializeField][ReadOnly][CBNodeInput]
        private CBIntElement sides = null;

        public override int GetValue()
        {
            // The sides input is read again before every roll, so a random sides node gives a new
            // side count each time. The input must be connected.
            return Die.Roll(sides.GetValue());
        }

        [CBNodeOutput]
        public CBIntElement Output()
        {
            return this;
        }

    }

}
