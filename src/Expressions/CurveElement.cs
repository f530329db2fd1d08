/*
 * Float node that maps its wired float input through an AnimationCurve. For example, a straight
 * curve from (0,0) to (1,10) turns an input of 0.5 into 5.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	[CBExpressionMenuEntry("Functions/Curve")]
	public class CurveElement : CBFloatElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBFloatElement parameter = null;

		[SerializeField]
		private AnimationCurve curve;

		public override float GetValue()
		{
			// If either the input or the curve is missing, the node returns 0.
			if (parameter != null && curve != null)
			{
				return curve.Evaluate(parameter.GetValue());
			}
			return 0.0f;
		}

		[CBNodeOutput]
		public CBFloatElement Output()
		{
			return this;    
		}
	}
}
