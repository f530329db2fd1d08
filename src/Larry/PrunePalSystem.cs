/*
 * Scene system for the Prune Pal feature. It owns a savegame entry asset that stores the unlock
 * flag and keeps that asset's listeners registered only while the component is enabled.
 * EnablePrunePal sets the flag once and raises PrunePalEnabledEvent. GetEnabledState reports the
 * feature enabled only when the Pi system is enabled as well.
 */
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class PrunePalSystem : CBSystem
    {
        public delegate void PrunePalEnabledDelegate(EnableStateEnum state);
        public event PrunePalEnabledDelegate PrunePalEnabledEvent;

        [Header("System dependencies")]
        [SerializeField]
        private PiSystem piSystem;
        
        [Header("Savegame Entries")]
        [SerializeField]
        private PrunePalSystemSavegameEntry systemData;

        private void OnEnable()
        {
            systemData.RegisterListeners();
        }

        private void OnDisable()
        {
            systemData.DeregisterListeners();
        }

        private void OnDestroy()
        {
            systemData.DeregisterListeners();
        }

        public void EnablePrunePal()
        {
            // The guard raises the event only when the flag actually changes; later calls do
            // nothing.
            if (!systemData.IsPrunepalEnabled())
            {
                systemData.EnablePrunePal();
                // The flag was just set, so this passes Enable.
                throwPrunePalEnabledEvent(
                    systemData.IsPrunepalEnabled() 
					? EnableStateEnum.Enable 
					: EnableStateEnum.Disable);
            }
        }

        public bool GetEnabledState()
        {
            // Example: unlocked with the Pi system at Disable gives false; unlocked with the Pi
            // system at Enable gives true.
            return piSystem.GetEnabledState() == EnableStateEnum.Enable
                   && systemData.IsPrunepalEnabled();
        }

        private void throwPrunePalEnabledEvent(EnableStateEnum state)
        {
            // With no subscribers the event field is null, so this check avoids a
            // NullReferenceException.
            if (PrunePalEnabledEvent != null)
            {
                PrunePalEnabledEvent(state);
            }
        }
    }
}
