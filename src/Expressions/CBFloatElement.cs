using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	/// <summary>
	/// Abstract base for expression nodes that produce a float through GetValue.
	/// </summary>
	public abstract class CBFloatElement : CBExpressionElement
	{
		public abstract float GetValue();
	}
}
