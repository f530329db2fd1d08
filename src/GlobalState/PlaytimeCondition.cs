/*
 * Condition that compares the play time, in seconds, against a float parameter using the
 * configured operator. Play time is passed to Float.Compare as the left operand.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBConditionName("GlobalState/Playtime")]
    public class PlaytimeCondition : CBCondition, CBComponent<GlobalStateSystem> {
        [SerializeField]
        private ComparisonOperatorsEnum comparisonOperator;

        [SerializeField]
        [CBActionParameterType(typeof(CBFloatActionParameter))]
        private CBActionParameter compareTo;

        static GlobalStateSystem globalsSystem;

        public void RegisterSystem(GlobalStateSystem System) {
            globalsSystem = System;
        }

        public override bool GetValue() {

            if (globalsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            // The comparison value defaults to 1. It stays 1 when the parameter is missing or is
            // not a float parameter.
            float compareTo = 1;

            CBFloatActionParameter actionParameter = this.compareTo as CBFloatActionParameter;

            if (actionParameter != null) {
                compareTo = actionParameter.GetFloatValue();
            }

            return Float.Compare(globalsSystem.GetPlayTime(), compareTo, this.comparisonOperator);

        }

    }
}
