/*
 * Nodes that convert between float and int. Each returns 0 when its input is unwired.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	[CBExpressionMenuEntry("Conversion/Float To Int")]
	public class FloatToIntElement : CBIntElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBFloatElement floatVal;

		[CBNodeOutput]
		public CBIntElement Output()
		{
			return this;    
		}

		public override int GetValue()
		{
			if (floatVal != null)
			{
				// The cast truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2.
				return (int)floatVal.GetValue();
			}
			return 0;
		}
	}

	[CBExpressionMenuEntry("Conversion/Int To Float")]
	public class IntToFloatElement : CBFloatElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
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
				// float has a 24-bit mantissa, so large ints lose precision; for example, 16777217
				// becomes 16777216.
				return (float)intVal.GetValue();
			}
			return 0.0f;
		}
	}
}
