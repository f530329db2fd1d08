/*
 * Condition that holds when the Timber system's enabled state equals isTrue, so one class covers
 * both the enabled and the disabled check. The TimberSystem sits in a static field shared by every
 * instance and is fetched from SystemManager on first evaluation if nothing registered it.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
	#region Condition Attribute
	[CBConditionName("Larry/Timber/Timber Enabled")]
	#endregion
	public class TimberEnabledCondition : CBCondition, CBComponent<TimberSystem> {
		#region Serialized Inspector Variables
		[SerializeField] private bool isTrue;
		#endregion
		#region Private Class Variables
		private static TimberSystem timberSystem;
		#endregion
		#region System Registration
		public void RegisterSystem(TimberSystem timberSystem) {
			TimberEnabledCondition.timberSystem = timberSystem;
		}
		#endregion
		#region Class Implementation
		public override bool GetValue() {
			if(timberSystem == null) RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			return timberSystem.GetEnabledState() == isTrue;
		}
		#endregion
	}
}
