/*
 * Condition that asks the Timber system whether the chosen profile is matched and compares the
 * answer with isTrue, so clearing isTrue tests for a profile not being matched. The system
 * reference is static, shared by all instances, and resolved through SystemManager before the
 * first query if it is still null.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
	#region Condition Attribute
	[CBConditionName("Larry/Timber/Timber Profile Matched")]
	#endregion
	public class TimberProfileMatchedCondition : CBCondition, CBComponent<TimberSystem> {
		#region Serialized Inspector Variables
		[SerializeField][CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
		[SerializeField] private bool isTrue;
		#endregion
		#region Private Class Variables
		private static TimberSystem timberSystem;
		#endregion
		#region System Registration
		public void RegisterSystem(TimberSystem timberSystem) {
			TimberProfileMatchedCondition.timberSystem = timberSystem;
		}
		#endregion
		#region Class Implementation
		public override bool GetValue() {
			if(timberSystem == null) RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			return timberSystem.IsProfileMatched(timberProfile) == isTrue;
		}
		#endregion
	}
}
