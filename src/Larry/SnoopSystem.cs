/*
 * Tracks whether snoop markers should be visible and broadcasts changes. The player's requested
 * state is kept in currentSnoopState, which is set by the show and hide input events and by
 * EnableSnoops and DisableSnoops. GetSnoopState forces Hide during a cutscene or outside the
 * configured in-game state. Cutscene start and end and game-state changes do not touch the field;
 * they only re-broadcast, so listeners receive the effective state again. Starting a screen change
 * hides snoops. Listeners receive the result of GetSnoopState, not the raw field.
 */
using UnityEngine;
using ZalveTec.Utils;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.GlobalState;
using ZalveTec.Systems;

namespace ZalveTec.Larry {
    [RequireComponent(typeof(SystemManager)), DisallowMultipleComponent]
    public class SnoopSystem : CBSystem {
        [Header("Config")]
        [SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef ingameStateRef = default;
    
        [Header("System dependencies")]
        [SerializeField] private GlobalStateSystem globalStateSystem = default;
        [SerializeField] private ActionSystem actionSystem = default;
        [SerializeField] private InputSystem inputSystem = default;
        [SerializeField] private ScreenSystem screenSystem = default;

        [Header("RunTime Data")]
        [SerializeField, ReadOnly] private VisibilityStateEnum currentSnoopState = VisibilityStateEnum.Hide;

        public delegate void SnoopStateChangedDelegate(VisibilityStateEnum state);
        public event SnoopStateChangedDelegate SnoopStateChangedEvent;

        void OnEnable() {
            actionSystem.CutsceneStartedEvent += onCutsceneStartedEvent;
            actionSystem.CutsceneEndedEvent += onCutsceneEndedEvent;
            globalStateSystem.GameStateChangedEvent += onGameStateChangedEvent;
            inputSystem.ShowSnoopsEvent += onShowSnoopsEvent;
            inputSystem.HideSnoopsEvent += onHideSnoopsEvent;
            screenSystem.ScreenChangeStartedEvent += onScreenChangedStartedEvent;
        }
    
        void OnDisable() {
            actionSystem.CutsceneStartedEvent -= onCutsceneStartedEvent;
            actionSystem.CutsceneEndedEvent -= onCutsceneEndedEvent;
            globalStateSystem.GameStateChangedEvent -= onGameStateChangedEvent;
            inputSystem.ShowSnoopsEvent -= onShowSnoopsEvent;
            inputSystem.HideSnoopsEvent -= onHideSnoopsEvent;
            screenSystem.ScreenChangeStartedEvent -= onScreenChangedStartedEvent;
        }

        /// <summary>
        /// Repeats the removals from OnDisable; in C#, removing a handler that is not attached has
        /// no effect.
        /// </summary>
        void OnDestroy() {
            actionSystem.CutsceneStartedEvent -= onCutsceneStartedEvent;
            actionSystem.CutsceneEndedEvent -= onCutsceneEndedEvent;
            globalStateSystem.GameStateChangedEvent -= onGameStateChangedEvent;
            inputSystem.ShowSnoopsEvent -= onShowSnoopsEvent;
            inputSystem.HideSnoopsEvent -= onHideSnoopsEvent;
            screenSystem.ScreenChangeStartedEvent -= onScreenChangedStartedEvent;
        }
    
        public VisibilityStateEnum GetSnoopState() {
            VisibilityStateEnum state = currentSnoopState;
            // Example: with currentSnoopState at Show and a cutscene running, this returns Hide;
            // once the cutscene ends it returns Show again without the field changing.
            if (actionSystem.IsCutsceneRunning() || globalStateSystem.GetGameState().KeyId != ingameStateRef.KeyId) {
                state = VisibilityStateEnum.Hide;
            }
        
            return state;
        }
    
        /// <summary>
        /// Unlike the input handlers, this broadcasts even when the state was already Show.
        /// </summary>
        public void EnableSnoops() {
            if (currentSnoopState == VisibilityStateEnum.Hide) {
                currentSnoopState = VisibilityStateEnum.Show;
            }
            throwSnoopStateChangedEvent();
        }

        public void DisableSnoops() {
            if (currentSnoopState == VisibilityStateEnum.Show) {
                currentSnoopState = VisibilityStateEnum.Hide;
            }
            throwSnoopStateChangedEvent();
        }
    
        /// <summary>
        /// Cutscene start and end only re-broadcast, because GetSnoopState reads IsCutsceneRunning
        /// directly.
        /// </summary>
        private void onCutsceneStartedEvent() {
            throwSnoopStateChangedEvent();
        }
    
        private void onCutsceneEndedEvent() {
            throwSnoopStateChangedEvent();
        }
    
        private void onGameStateChangedEvent(CBDatabaseRef stateRef) {
            throwSnoopStateChangedEvent();
        }
    
        /// <summary>
        /// Broadcasts only on a real change from Hide to Show.
        /// </summary>
        private void onShowSnoopsEvent() {
            if (currentSnoopState == VisibilityStateEnum.Hide) {
                currentSnoopState = VisibilityStateEnum.Show;
                throwSnoopStateChangedEvent();
            }
        }
    
        private void onHideSnoopsEvent() {
            if (currentSnoopState == VisibilityStateEnum.Show) {
                currentSnoopState = VisibilityStateEnum.Hide;
                throwSnoopStateChangedEvent();
            }
        }
    
        private void onToggleSnoopsInputEvent() {
            if (currentSnoopState == VisibilityStateEnum.Show) {
                currentSnoopState = VisibilityStateEnum.Hide;
            } else {
                currentSnoopState = VisibilityStateEnum.Show;
            }
            throwSnoopStateChangedEvent();
        }
    
        private void onScreenChangedStartedEvent(CBDatabaseRef targetScreenRef) {
            // Reuses the hide handler, so a screen change broadcasts only if snoops were shown.
            onHideSnoopsEvent();
        }
    
        /// <summary>
        /// Sends the effective state from GetSnoopState, and sends nothing when there are no
        /// subscribers.
        /// </summary>
        private void throwSnoopStateChangedEvent() {
            if (SnoopStateChangedEvent != null) {
                SnoopStateChangedEvent(GetSnoopState());
            }
        }
    }
}
