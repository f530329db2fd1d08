/*
 * Passes on the string from the node wired to its input. With nothing wired it returns an empty
 * string rather than null.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	public class CBStringResultElement : CBStringElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBStringElement result = null;

		public override string GetValue()
		{
			if (result == null)
			{
				return string.Empty;
			}
			return result.GetValue();
		}
	}
}
