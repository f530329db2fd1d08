/*
 * Condition that compares the Prune Pal enabled state with a configured boolean parameter, using
 * the chosen comparison operator. If the system is not yet registered, it is resolved from
 * SystemManager on each evaluation.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
    [CBConditionName("Larry/PrunePal/Prune Pal Enabled")]
    public class PrunePalEnabledCondition : CBCondition, CBComponent<PrunePalSystem>
    {
        [SerializeField]
        [CBBoolActionParameter]
        private CBActionParameter compareTo;
        [SerializeField]
        [CBEnumPopup(typeof(ComparisonOperatorsBoolEnum))]
        private ComparisonOperatorsBoolEnum comparisonOperator;

        private static PrunePalSystem prunePalSystem;

        public void RegisterSystem(PrunePalSystem prunePalSystem)
        {
            PrunePalEnabledCondition.prunePalSystem = prunePalSystem;
        }

        public override bool GetValue()
        {
            if (prunePalSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PrunePalSystem>());
            }

            var result = false;
            // If compareTo is null or not a CBBoolActionParameter, the cast yields null and the
            // condition returns false whatever the operator.
            var toCompare = compareTo as CBBoolActionParameter;
            if (toCompare != null)
            {
                // True only when the Pi system is enabled and Prune Pal is unlocked, as
                // PrunePalSystem.GetEnabledState computes it.
                var left = prunePalSystem.GetEnabledState();
                var right = toCompare.GetBoolValue();
                result = Bool.Compare(left, right, comparisonOperator);
            }

            return result;
        }
    }
}
