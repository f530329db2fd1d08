/*
 * Boolean expression element that reports whether the serialized location is unlocked. It asks a
 * static UnterSystem shared by all instances, looking it up through SystemManager the first time
 * GetValue finds it null.
 */
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Expression element which checks if a certain Unter location is unlocked and outputs a boolean result.
    /// </summary>
    [CBExpressionMenuEntry("Larry/Unter Location Unlocked")]
    public class UnterLocationUnlockedElement : CBBoolElement, CBComponent<UnterSystem>
    {
        [SerializeField, CBDatabaseRefType(typeof(UnterLocationsDatabase))] private CBDatabaseRef locationRef;

        static UnterSystem unterSystem;

        public void RegisterSystem(UnterSystem unterSystem)
        {
            UnterLocationUnlockedElement.unterSystem = unterSystem;
        }

        public override bool GetValue()
        {
            if(unterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            }

            return unterSystem.IsLocationUnlocked(locationRef);
        }

        /// <summary>
        /// Returns the element itself so the node graph can use it as a boolean output.
        /// </summary>
        [CBNodeOutput]
        public CBBoolElement Output()
        {
            return this;
        }
    }
}
