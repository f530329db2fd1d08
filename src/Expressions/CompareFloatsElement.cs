/*
 * Bool node that compares two wired float inputs using one of six operators. The comparison itself
 * is done by Float helper methods.
 */
using System;
using UnityEngine;
using ZalveTec;
using ZalveTec.Utils;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	[CBExpressionMenuEntry("Comparison/Compare Floats")]
	public class CompareFloatsElement : CBBoolElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBFloatElement floatA = null;

		[SerializeField,CBEnumPopup(typeof(ComparisonOperatorsEnum)),ReadOnly]
		private ComparisonOperatorsEnum comparisonOp;

		[SerializeField,CBNodeInput,ReadOnly]
		private CBFloatElement floatB = null;

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;    
		}

		public override bool GetValue()
		{
			bool retValue = false;
			// If either input is unwired, the result is false.
			if (floatA != null && floatB != null)
			{
				// Only the chosen case runs, and it reads each input once. The names map as
				// follows: Less uses Float.Smaller, LessEqual uses Float.SmallerEqual, and
				// NotEqual uses Float.UnEqual. An operator not listed leaves the result false.
				switch (comparisonOp)
				{
					case ComparisonOperatorsEnum.Equal:
						retValue = Float.Equal(floatA.GetValue(),floatB.GetValue());break;
					case ComparisonOperatorsEnum.Greater:
						retValue = Float.Greater(floatA.GetValue(),floatB.GetValue());break;
					case ComparisonOperatorsEnum.GreaterEqual:
						retValue = Float.GreaterEqual(floatA.GetValue(),floatB.GetValue());break;
					case ComparisonOperatorsEnum.Less:
						retValue = Float.Smaller(floatA.GetValue(),floatB.GetValue());break;
					case ComparisonOperatorsEnum.LessEqual:
						retValue = Float.SmallerEqual(floatA.GetValue(),floatB.GetValue());break;
					case ComparisonOperatorsEnum.NotEqual:
						retValue = Float.UnEqual(floatA.GetValue(),floatB.GetValue());break;
				}
			}
			return retValue;
		}
	}
}
