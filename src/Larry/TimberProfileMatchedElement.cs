/*
 * Boolean expression element that is true when the profile chosen in profileRef is among the
 * matched profiles. It asks TimberSystem each time it is read.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Databases;
using UnityEngine;
using ZalveTec.Nodes;


namespace ZalveTec.Larry
{
	[CBExpressionMenuEntry("Larry/Timber Profile Matched")]
public class TimberProfileMatchedElement : CBBoolElement, CBComponent<TimberSystem>
	{
		[SerializeField]
		[CBDatabaseRefType(typeof(TimberProfilesDatabase))]
		private CBDatabaseRef profileRef;

		/// <summary>
		/// Shared by all instances and filled on first read from SystemManager, unless
		/// RegisterSystem ran first.
		/// </summary>
		private static TimberSystem timberSystem;

		public void RegisterSystem(TimberSystem timberSystem)
		{
			TimberProfileMatchedElement.timberSystem = timberSystem;
		}

		public override bool GetValue()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}
			return timberSystem.IsProfileMatched(profileRef);
		}

		[Nodes.CBNodeOutput]
		public CBBoolElement Output()
		{
			return this;
		}
	}
}
