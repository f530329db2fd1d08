/*
 * Abstract base for expression nodes that produce an int through GetValue.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	public abstract class CBIntElement : CBExpressionElement
	{
		public abstract int GetValue();
	}
}
