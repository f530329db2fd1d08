/*
 * Bool node that compares two wired int inputs using one of six operators, with exact integer
 * comparison.
 */
using System;
using UnityEngine;
using ZalveTec;
using ZalveTec.Utils;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	[CBExpressionMenuEntry("Comparison/Compare Ints")]
	public class CompareIntsElement : CBBoolElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBIntElement intA = null;

		[SerializeField,CBEnumPopup(typeof(ComparisonOperatorsEnum)),ReadOnly]
		private ComparisonOperatorsEnum comparisonOp;

		[SerializeField,CBNodeInput,ReadOnly]
		private CBIntElement intB = null;

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;    
		}

		public override bool GetValue()
		{
			bool retValue = false;
			// If either input is unwired, the result is false, even for NotEqual.
			if (intA != null && intB != null)
			{
				// Only the chosen case reads the inputs. For example, 3 and 5 with LessEqual gives
				// true, and with NotEqual, written as negated equality, also gives true.
				switch (comparisonOp)
				{
					case ComparisonOperatorsEnum.Equal:
						retValue = intA.GetValue() == intB.GetValue();break;
					case ComparisonOperatorsEnum.Greater:
						retValue = intA.GetValue() > intB.GetValue();break;
					case ComparisonOperatorsEnum.GreaterEqual:
						retValue = intA.GetValue() >= intB.GetValue();break;
					case ComparisonOperatorsEnum.Less:
						retValue = intA.GetValue() < intB.GetValue();break;
					case ComparisonOperatorsEnum.LessEqual:
						retValue = intA.GetValue() <= intB.GetValue();break;
					case ComparisonOperatorsEnum.NotEqual:
						retValue = !(intA.GetValue() == intB.GetValue());break;
				}
			}
			return retValue;
		}
	}
}
