/*
 * Bool node that compares two wired bool inputs for equality or inequality and returns the
 * outcome.
 */
using System;
using UnityEngine;
using ZalveTec;
using ZalveTec.Utils;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	[CBExpressionMenuEntry("Comparison/Compare Bools")]
	public class CompareBoolsElement : CBBoolElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBBoolElement boolA = null;

		[SerializeField,CBEnumPopup(typeof(ComparisonOperatorsBoolEnum)),ReadOnly]
		private ComparisonOperatorsBoolEnum comparisonOp;

		[SerializeField,CBNodeInput,ReadOnly]
		private CBBoolElement boolB = null;

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;    
		}

		public override bool GetValue()
		{
			// If either input is unwired, the result is false whatever the operator.
			if (boolA != null && boolB != null)
			{
				bool equal = (boolA.GetValue() == boolB.GetValue());
				// NotEqual inverts the equality test; any other operator value is treated as
				// Equal. For example, true and false with NotEqual gives true.
				return comparisonOp == ComparisonOperatorsBoolEnum.NotEqual ? !equal : equal;
			}
			return false;
		}
	}
}
