/*
 * Base ScriptableObject for every expression node. It holds a CBExpressionData reference and has
 * Initialize and DeInitialize hooks, which do nothing unless a subclass overrides them.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	public abstract class CBExpressionElement : ScriptableObject
	{
		[SerializeField]
		[ReadOnly,HideInNodeInspector]
		protected CBExpressionData expr = null;

		public virtual void Initialize()
		{
			
		}

		public virtual void DeInitialize()
		{
			
		}


	}
}
