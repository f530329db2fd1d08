/*
 * Wraps a private parameterless event so that listeners are added and removed with the + and -
 * operators. FireEvent calls every listener, and GetListenerCount reports how many are attached.
 */
using UnityEngine;

namespace ZalveTec.Expressions
{
	public class ExpressionChangedEvent
	{
		public delegate void ExpressionChangedDelegate();

		event ExpressionChangedDelegate expressionChangedEvent;

		/// <summary>
		/// Both operators change the given instance and return that same instance, so writing x +=
		/// d keeps x pointing at the same object.
		/// </summary>
		public static ExpressionChangedEvent operator +(ExpressionChangedEvent e, ExpressionChangedDelegate d)
		{
			e.expressionChangedEvent += d;
			return e;
		}
		public static ExpressionChangedEvent operator -(ExpressionChangedEvent e, ExpressionChangedDelegate d)
		{
			e.expressionChangedEvent -= d;
			return e;
		}

		public void FireEvent()
		{
			if (expressionChangedEvent != null)
			{
				expressionChangedEvent();
			}
		}

		public int GetListenerCount()
		{
			if (expressionChangedEvent != null)
			{
				// Counts entries in the invocation list, so a handler added twice counts as two.
				return expressionChangedEvent.GetInvocationList().Length;
			}
			return 0;
		}
	}
}
