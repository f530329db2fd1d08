/*
 * Asks the shared UnterSystem whether the configured location is unlocked and passes when the
 * answer equals isTrue, so one condition type can test for either state. The system reference is
 * static and looked up through SystemManager on first use.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Condition that checks if a certain Unter location is unlocked or not.
    /// </summary>
    [CBConditionName("Larry/Unter/Unter Location Unlocked")]
    public class UnterLocationUnlockedCondition : CBCondition, CBComponent<UnterSystem>
    {
        [SerializeField, CBDatabaseRefType(typeof(UnterLocationsDatabase))] private CBDatabaseRef unterLocation;
        /// <summary>
        /// Set false to make the condition pass while the location is still locked.
        /// </summary>
        [SerializeField] private bool isTrue;

        static UnterSystem unterSystem;

        public void RegisterSystem(UnterSystem unterSystem)
        {
            UnterLocationUnlockedCondition.unterSystem = unterSystem;
        }

        public override bool GetValue()
        {
            if (unterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            }
            return (unterSystem.IsLocationUnlocked(unterLocation) == this.isTrue);
        }
    }
}
