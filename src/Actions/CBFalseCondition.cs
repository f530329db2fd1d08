/*
 * A condition that returns false every time.
 */
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Actions
{
	[CBConditionName("False")]
	public class CBFalseCondition : CBCondition
	{
		public override bool GetValue()
		{
			return false;
		}
	}
}
