/*
 * Node that adds two integer inputs. GetValue recomputes intA + intB on each call, and Output
 * hands this node to whatever input it is wired to.
 */
using UnityEngine;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Operators/Add Ints")]
    public class AddIntElement : CBIntElement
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
            // A missing input makes the whole result 0, so 5 with nothing connected gives 0, not
            // 5.
            if(intA != null && intB != null)
            {
                return intA.GetValue() + intB.GetValue();
            } else
            {
                return 0;
            }
        }
    }
}
