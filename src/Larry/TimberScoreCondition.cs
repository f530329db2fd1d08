/*
 * Condition that compares a profile's score from the Timber system against an integer parameter,
 * using the comparison operator chosen in the inspector.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry {
	#region Condition Attribute
	[CBConditionName("Larry/Timber/Timber Score")]
	#endregion
	public class TimberScoreCondition : CBCondition, CBComponent<TimberSystem> {
		#region Serialized Inspector Variables
		[SerializeField][CBDatabaseRefType(typeof(TimberProfilesDatabase))] private CBDatabaseRef timberProfile;
		[SerializeField][CBIntActionParameter] private CBActionParameter compareTo;
		[SerializeField][CBEnumPopup(typeof(ComparisonOperatorsEnum))] private ComparisonOperatorsEnum comparisonOperator;
		#endregion
		#region Private Class Variables
		private static TimberSystem timberSystem;
		#endregion
		#region System Registration
		public void RegisterSystem(TimberSystem timberSystem) {
			TimberScoreCondition.timberSystem = timberSystem;
		}
		#endregion
		#region Class Implementation
		public override bool GetValue() {
			bool result = false;
			// compareTo is stored as the base parameter type; if it is not a CBIntActionParameter
			// the condition is false and the system is never resolved or queried.
			var cbIntActionParameter = compareTo as CBIntActionParameter;
			if(cbIntActionParameter != null) {
				if(timberSystem == null) RegisterSystem(SystemManager.GetSystem<TimberSystem>());
				// The profile score is the left operand and the parameter the right, so the test
				// reads score-operator-value; with score 4 and value 3, a greater-than style
				// operator gives true.
				int leftOperand = timberSystem.GetProfileScore(timberProfile);
				int rightOperand = cbIntActionParameter.GetIntValue();
				result = leftOperand.Compare(rightOperand, comparisonOperator);
			}
			return result;
		}
		#endregion
	}
}
