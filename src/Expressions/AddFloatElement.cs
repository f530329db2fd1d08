/*
 * Node that adds two float inputs. The node is itself the float it produces, so every GetValue
 * call reads both connected inputs again.
 */
using UnityEngine;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
    [CBExpressionMenuEntry("Operators/Add Floats")]
    public class AddFloatElement : CBFloatElement
    {
        [SerializeField][ReadOnly][CBNodeInput]
        private CBFloatElement floatA;

        [SerializeField][ReadOnly][CBNodeInput]
        private CBFloatElement floatB;

        [CBNodeOutput]
        public CBFloatElement Output()
        {
            return this;
        }

        public override float GetValue()
        {
            // If either input is unconnected the node gives 0, not the value of the one that is
            // connected.
            if (floatA != null && floatB != null)
            {
                return floatA.GetValue() + floatB.GetValue();
            }
            else
            {
                return 0;
            }
        }
    }
}
