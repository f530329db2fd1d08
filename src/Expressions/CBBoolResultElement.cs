/*
 * Passes on the value of the bool node wired to its input, or false when nothing is wired.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	public class CBBoolResultElement : CBBoolElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBBoolElement result = null;

		public override bool GetValue()
		{
			if (result == null)
			{
				return false;
			}
			return result.GetValue();
		}
	}
}
