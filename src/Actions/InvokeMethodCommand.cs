/*
 * Calls an exposed method when started, once ResolveReferences has bound it to scene objects.
 */
using System.Linq;
using ZalveTec.Utils;
using ZalveTec.Systems;
using ZalveTec.References;
using ZalveTec.DebugConsole;
using UnityEngine;

namespace ZalveTec.Actions
{
	[CBStatementTooltip("Invokes a method from a MonoBehaviour.")]
	[CBStatementMenuEntry("Mono/Invoke Method")]
	public class InvokeMethodCommand : CBCommand
	{
		[SerializeField] private ExposedMethodRef method;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			method.ResolveReferences(resolver);
		}

		public override void StartExecution()
		{
			method.Invoke();
		}

		/// <summary>
		/// Skipping still invokes the method, so its side effects happen either way.
		/// </summary>
		public override void SkipExecution()
		{
			StartExecution();
		}
    }
}
