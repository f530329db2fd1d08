/*
 * Condition that asks the Timber system whether the chosen profile is unlocked and compares the
 * answer with isTrue, so clearing isTrue tests for a locked profile. The system reference is
 * static, shared by all instances, and resolved through SystemManager before the first query if it
 * is still null.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
	#region Condition Attribute
	[CBConditionName("Larry/Timber/Timber Profile Unlocked")]
	#endregion
	public class TimberProfileUnlockedCondition : CBCondition, CBComponent<TimberSystem> {
		#region Serialized Inspector Variables
		[SerializeField][CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
		[SerializeField] private bool isTrue;
		#endregion
		#region Private Class Variables
		private static TimberSystem timberSystem;
		#endregion
		#region System Registration
		public void RegisterSystem(TimberSystem timberSystem) {
			TimberProfileUnlockedCondition.timberSystem = timberSystem;
		}
		#endregion
		#region Class Implementation
		public override bool GetValue() {
			if(timberSystem == null) RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			return timberSystem.IsProfileUnlocked(timberProfile) == isTrue;
		}
		#endregion
	}
}
