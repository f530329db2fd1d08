/*
 * Persistent boss key overlay. Each toggle event from the input system flips it between hidden and
 * shown. Showing activates a canvas, mutes the master volume and writes true to a configured
 * player preference; hiding clears the master volume override. The systems are static and are
 * fetched from SystemManager in Awake only when not already registered.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    using ZalveTec.Settings;
    using Databases;
    using Systems;
    using Utils;

    public class BossKeyView : MonoBehaviour, CBComponent<InputSystem>, CBComponent<AudioSystem>
    {
        #region References
        [Header("References")]
        [SerializeField]
        private GameObject canvasObject;
        #endregion

        #region Config
        [Header("Config")]
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        CBDatabaseRef bossKeyAchievementPlayerPrefRef;
        #endregion

        #region private Attribute

        private static InputSystem inputSystem;
        private static AudioSystem audioSystem;
        private static PlayerPrefsSystem playerPrefsSystem;

        #endregion
        #region Public Attribute
        [Header("RunTime Data")]
        [SerializeField]
        [ReadOnly]
        private EnableStateEnum toggleState = EnableStateEnum.Disable;

        #endregion


        #region Monobehaviour Methods
        public void RegisterSystem(InputSystem System)
        {
            inputSystem = System;
        }
        public void RegisterSystem(AudioSystem System)
        {
            audioSystem = System;
        }
        public void RegisterSystem(PlayerPrefsSystem System)
        {
            playerPrefsSystem = System;
        }
        private void Awake()
        {
            if (inputSystem == null) { RegisterSystem(SystemManager.GetSystem<InputSystem>()); }
            if (audioSystem == null) { RegisterSystem(SystemManager.GetSystem<AudioSystem>()); }
            if (playerPrefsSystem == null) { RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>()); }
            // Kept across scene loads, so the overlay and its event subscription outlive the scene
            // that created it.
            DontDestroyOnLoad(gameObject);
        }
        private void OnEnable()
        {
            inputSystem.ToggleBossKeyEvent += onToggleBossKeyEvent;
        }
        private void OnDisable()
        {
            inputSystem.ToggleBossKeyEvent -= onToggleBossKeyEvent;
        }
        /// <summary>
        /// Removing a handler that is not subscribed does nothing for a C# event, so unsubscribing
        /// in both OnDisable and OnDestroy causes no error.
        /// </summary>
        private void OnDestroy()
        {
            inputSystem.ToggleBossKeyEvent -= onToggleBossKeyEvent;
        }
        #endregion

        #region callback
        private void onToggleBossKeyEvent()
        {
            // The state starts at Disable, so the first toggle shows the canvas and mutes. The
            // second toggle clears the volume override and hides the canvas.
            switch(toggleState)
            {
                case EnableStateEnum.Enable:
                    toggleState = EnableStateEnum.Disable;
                    audioSystem.ClearMasterVolume();
                    break;
                case EnableStateEnum.Disable:
                    toggleState = EnableStateEnum.Enable;
                    audioSystem.SetMasterVolume(0);
                    // Written on every show, not only the first.
                    playerPrefsSystem.SetBool(bossKeyAchievementPlayerPrefRef, true);
                    break;
            }
            canvasObject.SetActive(toggleState == EnableStateEnum.Enable);
        }
        #endregion
    }
}
