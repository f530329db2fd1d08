/*
 * Bool logic nodes for And, Or and Not over wired bool inputs. Each Output returns the node itself
 * so it can feed other bool inputs.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	[CBExpressionMenuEntry("Logic/And")]
	public class AndElement : CBBoolElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBBoolElement boolA = null;

		[SerializeField,CBNodeInput,ReadOnly]
		private CBBoolElement boolB = null;

		public override bool GetValue()
		{
			// An unwired input does not count as a false operand; it makes the whole result false.
			// The && operator skips B when A is false.
			if (boolA != null && boolB != null)
			{
				return boolA.GetValue() && boolB.GetValue();
			}
			return false;
		}

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;    
		}
	}

	[CBExpressionMenuEntry("Logic/Not")]
	public class NotElement : CBBoolElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBBoolElement boolValue = null;

		public override bool GetValue()
		{
			// With no input, Not returns false, not true.
			if (boolValue != null)
			{
				return !boolValue.GetValue();
			}
			return false;
		}

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;    
		}
	}

	[CBExpressionMenuEntry("Logic/Or")]
	public class OrElement : CBBoolElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBBoolElement boolA = null;

		[SerializeField,CBNodeInput,ReadOnly]
		private CBBoolElement boolB = null;

		public override bool GetValue()
		{
			// Here too an unwired input makes the result false, so A true with B unwired gives
			// false. The || operator skips B when A is true.
			if (boolA != null && boolB != null)
			{
				return boolA.GetValue() || boolB.GetValue();
			}
			return false;
		}

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;    
		}
	}
}
