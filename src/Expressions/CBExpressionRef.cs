/*
 * Four node types, one for each value kind, that take their value from a linked expression by
 * calling the link's GetValue. Each Output returns the node itself, so it can be wired into any
 * input of the matching kind.
 */
using System;
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	[CBExpressionMenuEntry("Expression/Bool Expression")]
	public class CBBoolExpressionRefElement : CBBoolElement
	{
		[SerializeField]
		private CBBoolExpressionLink boolExpression;

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;    
		}

		public override bool GetValue()
		{
			// The value comes straight from the link; this node adds no default value for an unset
			// link.
			return boolExpression.GetValue();
		}
	}

	[CBExpressionMenuEntry("Expression/Float Expression")]
	public class CBFloatExpressionRefElement : CBFloatElement
	{
		[SerializeField]
		private CBFloatExpressionLink floatExpression;

		[CBNodeOutput]
		public CBFloatElement Output()
		{
			return this;    
		}

		public override float GetValue()
		{
			// Same pattern for floats: the linked float expression supplies the value.
			return floatExpression.GetValue();
		}
	}

	[CBExpressionMenuEntry("Expression/Int Expression")]
	public class CBIntExpressionRefElement : CBIntElement
	{
		[SerializeField]
		private CBIntExpressionLink intExpression;

		[CBNodeOutput]
		public CBIntElement Output()
		{
			return this;    
		}

		public override int GetValue()
		{
			// Same pattern for ints.
			return intExpression.GetValue();
		}
	}

	[CBExpressionMenuEntry("Expression/String Expression")]
	public class CBStringExpressionRefElement : CBStringElement
	{
		[SerializeField]
		private CBStringExpressionLink stringExpression;

		[CBNodeOutput]
		public CBStringElement Output()
		{
			return this;    
		}

		public override string GetValue()
		{
			// Same pattern for strings; whatever string the link returns is passed on unchanged.
			return stringExpression.GetValue();
		}
	}
}
