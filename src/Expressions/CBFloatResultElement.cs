/*
 * Passes on the value of the float node wired to its input, or 0 when nothing is wired.
 */
using UnityEngine;
using ZalveTec;
using ZalveTec.Nodes;

namespace ZalveTec.Expressions
{
	public class CBFloatResultElement : CBFloatElement
	{
		[SerializeField,CBNodeInput,ReadOnly]
		private CBFloatElement result = null;

		public override float GetValue()
		{
			if (result == null)
			{
				return 0.0f;
			}
			return result.GetValue();
		}
	}
}
