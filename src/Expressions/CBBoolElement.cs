/*
 * Abstract base for expression nodes that produce a bool through GetValue.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	public abstract class CBBoolElement : CBExpressionElement
	{
		public abstract bool GetValue();
	}
}
