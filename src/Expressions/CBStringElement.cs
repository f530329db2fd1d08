/*
 * Abstract base for expression nodes that produce a string through GetValue.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	public abstract class CBStringElement : CBExpressionElement
	{
		public abstract string GetValue();
	}
}
