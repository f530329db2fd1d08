/*
 * Boolean expression element that is true when the profile chosen in profileRef is in the unlocked
 * list. That list excludes matched profiles, because matching removes a profile from it.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Databases;
using UnityEngine;
using ZalveTec.Nodes;


namespace ZalveTec.Larry
{
	[CBExpressionMenuEntry("Larry/Timber Profile Unlocked")]
	public class TimberProfileUnlockedElement : CBBoolElement, CBComponent<TimberSystem>
	{
		[SerializeField]
		[CBDatabaseRefType(typeof(TimberProfilesDatabase))]
		private CBDatabaseRef profileRef;

		private static TimberSystem timberSystem;

		public void RegisterSystem(TimberSystem timberSystem)
		{
			TimberProfileUnlockedElement.timberSystem = timberSystem;
		}

		public override bool GetValue()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}
			// This element has no event subscription; the value is read fresh on each call.
			return timberSystem.IsProfileUnlocked(profileRef);
		}

		[Nodes.CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}
	}
}
