/*
 * Boolean expression element that outputs whether the Unter system is enabled. Initialize
 * subscribes to the system's enabled-state change event so that each change marks the owning
 * expression dirty, and DeInitialize removes the same handler. Every entry point first looks up
 * the UnterSystem from SystemManager if it is still null, so any of them can be called first.
 */
using UnityEngine;
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Expression element which checks if the Unter application is enabled or not.
    /// </summary>
    [CBExpressionMenuEntry("Larry/Unter Enabled")]
    public class UnterEnabledElement : CBBoolElement, CBComponent<UnterSystem>
    {
        /// <summary>
        /// Static, so one registration serves every element of this type.
        /// </summary>
        static UnterSystem unterSystem;

        public void RegisterSystem(UnterSystem unterSystem)
        {
            UnterEnabledElement.unterSystem = unterSystem;
        }

        public override void Initialize()
        {
            if(unterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            }
            unterSystem.UnterEnabledStateChangedEvent += onUnterEnabledStateChangedEvent;
        }

        public override void DeInitialize()
        {
            if (unterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            }
            unterSystem.UnterEnabledStateChangedEvent -= onUnterEnabledStateChangedEvent;
        }

        public override bool GetValue()
        {
            if (unterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            }
            return unterSystem.GetEnabledState();
        }

        /// <summary>
        /// Any change, whether to enabled or disabled, only marks the expression dirty. The new
        /// value is read later through GetValue, which queries the system again.
        /// </summary>
        private void onUnterEnabledStateChangedEvent(Utils.EnableStateEnum state)
        {
            this.expr.SetExpressionDirty();
        }

        /// <summary>
        /// Returns the element itself so the node graph can connect it as a boolean output.
        /// </summary>
        [CBNodeOutput]
        public CBBoolElement Output()
        {
            return this;
        }
    }
}
