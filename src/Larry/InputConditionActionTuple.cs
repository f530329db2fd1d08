/*
 * Couples a condition delegate with an action delegate. Callers test input against a controller
 * and context with Evaluate, then run Execute when it returns true; the class never calls one from
 * the other.
 */
using System;
using UnityEngine;

namespace ZalveTec.Larry
{
	public class InputConditionActionTuple
	{
		public delegate bool Condition( BaseInputController inputController, InputContext inputContext );
		public delegate void Action( BaseInputController inputController );

		private Condition condition;
		private Action action;

		public InputConditionActionTuple(Condition condition, Action action)
		{
			this.condition = condition;
			this.action = action;
		}

		public bool Evaluate(BaseInputController inputController, InputContext inputContext )
		{
			// Neither delegate is null-checked, so the constructor must be given both.
			return condition( inputController, inputContext );
		}

		public void Execute( BaseInputController inputController )
		{
			action( inputController );
		}
	}
}
