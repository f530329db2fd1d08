/*
 * True when the build's debug flag matches isTrue.
 */
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Actions
{
	[CBConditionName("Debug/Is Debug Build")]
	public class CBIsDebugBuildCondition : CBCondition
	{
		[SerializeField] private bool isTrue;

		public override bool GetValue()
		{
			// With isTrue false, a release build gives true and a debug build gives false.
			return Debug.isDebugBuild == isTrue;
		}
	}
}
