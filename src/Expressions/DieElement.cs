/*
 * Integer node that rolls a die whose side count is set in the inspector rather than wired in.
 * Each GetValue call rolls again, so two reads can differ.
 */
using UnityEngine;
using ZalveTec.Nodes;
using ZalveTec.GameLogic;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Random/Roll Die")]
    public class DieElement : CBIntElement
    {
        [SerializeField]
        private int sides = 0;

        public override int GetValue()
        {
            return Die.Roll(sides);
        }

        [CBNodeOutput]
        public CBIntElement Output()
        {
            return this;
        }

    }

}
