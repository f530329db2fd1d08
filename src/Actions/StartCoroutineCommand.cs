/*
 * Starts a coroutine through an exposed method reference and, if wait is set, holds the action
 * until the coroutine ends.
 */
using System.Linq;
using System.Collections;
using ZalveTec.Utils;
using ZalveTec.Systems;
using ZalveTec.References;
using ZalveTec.DebugConsole;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Starts a Coroutine from a MonoBehaviour.", 
 		"It is possible to wait for the coroutine to finish before resuming the containing CBAction.",
 		"The Coroutine will be called by name internally.")]
	[CBStatementMenuEntry("Mono/Start Coroutine")]
    public class StartCoroutineCommand : CBCommand
    {
		[SerializeField] private ExposedMethodRef method;
		[SerializeField] private ExposedMethodRef onSkip;
		[SerializeField] private bool wait;

        IEnumerator coroutineEnumerator;
        bool skipped = false;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			method.ResolveReferences(resolver);
			onSkip.ResolveReferences(resolver);
		}

		public override bool Wait()
		{
			return wait;
		}

		/// <summary>
		/// Each call advances the enumerator by one step with MoveNext, so polling this drives the
		/// coroutine. It reports done once MoveNext returns false.
		/// </summary>
		public override bool IsDone()
		{
			if (skipped)
			{
				return true;
			}

			// A failed start leaves the enumerator null; that is treated as finished so the action
			// does not stall.
			if (coroutineEnumerator == null)
				return true;
			
			return !coroutineEnumerator.MoveNext();
		}

		public override void StartExecution()
		{
			// Clears a skip left over from an earlier run, so a restarted command waits again.
			skipped = false;
			coroutineEnumerator = method.StartCoroutine();
			if (coroutineEnumerator == null)
			{
				Debug.Log("coroutineEnumerator is null");
			}
		}

        /// <summary>
        /// Stops the coroutine, marks the command done and then runs the onSkip method.
        /// </summary>
        public override void SkipExecution()
		{
			method.StopCoroutine();
			skipped = true;
            onSkip.Invoke();
		}
	}
}
