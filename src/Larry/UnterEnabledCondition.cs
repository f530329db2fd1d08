/*
 * Passes when the shared UnterSystem's enabled state equals the serialized isTrue flag. The system
 * is static, so every instance shares it, and it is fetched from SystemManager on first use if
 * nothing registered it.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Condition that checks if the Unter is enabled.
    /// </summary>
    [CBConditionName("Larry/Unter/Unter Enabled")]
    public class UnterEnabledCondition : CBCondition, CBComponent<UnterSystem>
    {
        /// <summary>
        /// Expected state: false makes the condition pass while Unter is disabled.
        /// </summary>
        [SerializeField] private bool isTrue;

        static UnterSystem unterSystem;

        public void RegisterSystem(UnterSystem unterSystem)
        {
            UnterEnabledCondition.unterSystem = unterSystem;
        }

        public override bool GetValue()
        {
            if(unterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            }
            return (unterSystem.GetEnabledState() == this.isTrue);
        }
    }
}
