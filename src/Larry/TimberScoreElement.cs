/*
 * Integer expression element returning the score of the profile chosen in profileRef, read from
 * TimberSystem's profile data each time.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Databases;
using UnityEngine;
using ZalveTec.Nodes;


namespace ZalveTec.Larry
{
	[CBExpressionMenuEntry("Larry/Timber Score")]
	public class TimberScoreElement : CBIntElement, CBComponent<TimberSystem>
	{
		[SerializeField]
		[CBDatabaseRefType(typeof(TimberProfilesDatabase))]
		private CBDatabaseRef profileRef;

		private static TimberSystem timberSystem;

		public void RegisterSystem(TimberSystem timberSystem)
		{
			TimberScoreElement.timberSystem = timberSystem;
		}

		public override int GetValue()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}
			// A profile whose score was never set reports its database InitialScore, or 0 when its
			// ID is not in the database.
			return timberSystem.GetProfileScore(profileRef);
		}

		[Nodes.CBNodeOutput]
		public CBIntElement Output()
		{
			return this;
		}
	}
}
