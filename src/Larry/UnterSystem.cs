/*
 * Controls whether the Unter feature is usable and which of its locations are unlocked. Both facts
 * live in two savegame entries whose listeners are registered only while this component is
 * enabled. Unter counts as enabled only if the Pi system is enabled and the stored Unter flag is
 * Enable. Changing location instantiates the location's component from the Unter locations
 * database on first request, under a container object, then starts that component's travel action
 * in the action system. Events announce enabled-state changes and newly unlocked locations.
 */
using System.Collections.Generic;

using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class UnterSystem : CBSystem
    {
        [Header("System dependencies")]
        [SerializeField]
        private PiSystem piSystem;
        [SerializeField]
        private ActionSystem actionSystem;

        [Header("Savegame Entries")]
        [SerializeField]
        private UnterSystemSavegameEntry systemData;
        [SerializeField]
        private UnterLocationSavegameEntry locationData;

        private UnterLocationsDatabase unterLocationsDatabase;
        private Transform unterComponentsTransform;
        /// <summary>
        /// Keyed by location KeyId; each location's component is instantiated at most once and then
        /// reused.
        /// </summary>
        private Dictionary<string, UnterComponent> instantiatedUnterComponents;

        #region UnterEnabledState
        public delegate void UnterEnabledStateChangedDelegate(EnableStateEnum state);
        public event UnterEnabledStateChangedDelegate UnterEnabledStateChangedEvent;
        #endregion

        #region UnterLocationUnlocked
        public delegate void UnterLocationUnlockedDelegate(CBDatabaseRef locationRef);
        public event UnterLocationUnlockedDelegate UnterLocationUnlockedEvent;
        #endregion

        #region private API
        private UnterComponent getUnterComponent(CBDatabaseRef locationRef)
        {
            // Created on first use, since Awake does not create it.
            if (instantiatedUnterComponents == null)
            {
                instantiatedUnterComponents = new Dictionary<string, UnterComponent>();
            }
            UnterComponent unterComponent = null;

            if (!instantiatedUnterComponents.TryGetValue(locationRef.KeyId, out unterComponent))
            {
                UnterLocationsDatabaseEntry locationEntry = unterLocationsDatabase.GetEntry(locationRef);
                // The parent transform is created in Awake, so ChangeLocation relies on Awake
                // having run.
                unterComponent = Instantiate(locationEntry.GetComponent(), unterComponentsTransform);
                instantiatedUnterComponents.Add(locationRef.KeyId, unterComponent);
            }

            return unterComponent;
        }
        #endregion

        #region Unity API
        private void Awake()
        {
            unterLocationsDatabase = CBDatabaseManager.GetDatabase<UnterLocationsDatabase>();

            // Master transform to put all Unter Component GameObjectsin as childs
            GameObject unterComponentsContainer = new GameObject("UnterComponents");
            // The container is a child of this system's GameObject, so every instantiated
            // component ends up under it.
            unterComponentsContainer.transform.SetParent(gameObject.transform);
            unterComponentsTransform = unterComponentsContainer.GetComponent<Transform>();
        }

        private void OnEnable()
        {
            systemData.RegisterListeners();
            locationData.RegisterListeners();
        }

        private void OnDisable()
        {
            systemData.DeregisterListeners();
            locationData.DeregisterListeners();
        }

        private void OnDestroy()
        {
            systemData.DeregisterListeners();
            locationData.DeregisterListeners();
        }
        #endregion

        #region public API

        #region Unter State
        /// <summary>
        /// Set the enabled state of the unter system.
        /// </summary>
        /// <param name="state">target state for the Unter enabled state</param>
        public void SetEnabledState(EnableStateEnum state)
        {
            // Compares against the stored flag, not GetEnabledState, so the event fires only when
            // the stored flag actually changes.
            if (systemData.GetUnterUnlocked() != state)
            {
                systemData.SetUnterEnabled(state);
                // The event carries the effective state: setting Enable while Pi is disabled
                // reports Disable.
                throwUnterEnabledStateChangedEvent(GetEnabledState() ? EnableStateEnum.Enable : EnableStateEnum.Disable);
            }
        }

        /// <summary>
        /// Gives back the current enabled state of the Unter. Unter is only enabled if Pi is enabled.
        /// </summary>
        public bool GetEnabledState()
        {
            return piSystem.GetEnabledState() == EnableStateEnum.Enable && systemData.GetUnterUnlocked() == EnableStateEnum.Enable;
        }
        #endregion

        #region Unter Locations
        /// <summary>
        /// Unlocks a location for the Unter.
        /// </summary>
        /// <param name="locationRef">The locationref to unlock</param>
        public void UnlockLocation(CBDatabaseRef locationRef)
        {
            // Unlocking an already unlocked location does nothing and raises no event.
            bool unlocked = IsLocationUnlocked(locationRef);

            if (!unlocked)
            {
                locationData.UnlockLocation(locationRef);
                throwUnterLocationUnlockedEvent(locationRef);
            }
        }

        /// <summary>
        /// Returns if a Location is already unlocked
        /// </summary>
        /// <param name="locationRef">The locationRef to check</param>
        public bool IsLocationUnlocked(CBDatabaseRef locationRef)
        {
            return locationData.IsLocationUnlocked(locationRef);
        }

        /// <summary>
        /// Call a location change by starting the travel action of the target location.
        /// </summary>
        /// <param name="targetLocationRef">the target Location to go to</param>
        public void ChangeLocation(CBDatabaseRef targetLocationRef)
        {
            // The first call for a location instantiates its component; later calls reuse the same
            // instance.
            UnterComponent target = getUnterComponent(targetLocationRef);
            actionSystem.StartAction(target.GetTravelAction());
        }
        #endregion

        #region private event handling
        private void throwUnterEnabledStateChangedEvent(EnableStateEnum state)
        {
            if (UnterEnabledStateChangedEvent != null)
            {
                UnterEnabledStateChangedEvent(state);
            }
        }

        private void throwUnterLocationUnlockedEvent(CBDatabaseRef location)
        {
            if (UnterLocationUnlockedEvent != null)
            {
                UnterLocationUnlockedEvent(location);
            }
        }
        #endregion

        #endregion
    }
}
