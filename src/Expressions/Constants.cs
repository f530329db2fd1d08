/*
 * Leaf nodes with no inputs that return a value set in the inspector: a bool, a float or an int.
 * Each Output returns the node itself so it can be wired into inputs of its kind.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	[CBExpressionMenuEntry("Constants/Bool")]
	public class ConstBoolElement : CBBoolElement
	{
		/// <summary>
		/// The defaults of false, 0.0 and 0 apply until a value is set and serialized.
		/// </summary>
		[SerializeField]
		private bool boolValue = false;

		public override bool GetValue()
		{
			return boolValue;
		}

		[CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;    
		}
	}

	[CBExpressionMenuEntry("Constants/Float")]
	public class ConstFloatElement : CBFloatElement
	{
		[SerializeField]
		private float floatValue = 0.0f;

		public override float GetValue()
		{
			return floatValue;
		}

		[CBNodeOutput]
		public CBFloatElement Output()
		{
			return this;    
		}
	}

	[CBExpressionMenuEntry("Constants/Int")]
	public class ConstIntElement : CBIntElement
	{
		[SerializeField]
		private int intValue = 0;

		public override int GetValue()
		{
			return intValue;
		}

		[CBNodeOutput]
		public CBIntElement Output()
		{
			return this;    
		}
	}
}
