/*
 * Passes on the value of the int node wired to its input, or 0 when nothing is wired.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	public class CBIntResultElement : CBIntElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBIntElement result = null;

		public override int GetValue()
		{
			if (result == null)
			{
				return 0;
			}
			return result.GetValue();
		}
	}
}
