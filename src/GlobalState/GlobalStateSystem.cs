/*
 * Central store for global flags: input enabled, paused, current game state, and whether a game
 * session is running. It also reports play time from a MeasurePlayTime reference. Each setter
 * stores the value and raises the matching event, which elements in this namespace can subscribe
 * to. Input, pause and session setters raise their events on every call, even when the value is
 * unchanged. SetGameState raises its event only when the KeyId changes. Awake applies the
 * configured initial game state.
 */
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class GlobalStateSystem : CBSystem {

        public delegate void InputStateChangedDelegate(EnableStateEnum inputState);
        public event GlobalStateSystem.InputStateChangedDelegate InputStateChangedEvent;

        public delegate void PauseStateChangedDelegate(EnableStateEnum pauseState);
        public event GlobalStateSystem.PauseStateChangedDelegate PauseStateChangedEvent;

        public delegate void GameStateChangedDelegeate(CBDatabaseRef stateRef);
        public event GlobalStateSystem.GameStateChangedDelegeate GameStateChangedEvent;

        public delegate void GameSessionStateChangedDelegate(bool gameSessionRunning);
        public event GlobalStateSystem.GameSessionStateChangedDelegate GameSessionStateChangedEvent;


        /// <summary>
        /// Serialized setting read through IsPressBuild. No code here changes it at run time.
        /// </summary>
        [SerializeField]
        bool pressBuild;

        [SerializeField]
        MeasurePlayTime measurePlayTime;

        //GameStateData
        [Header("Config")]
        [SerializeField]
        [CBDatabaseRefType(typeof(GameStateDatabase))]
        private CBDatabaseRef initialGameStateRef;

        [Header("RunTime data")]
        [SerializeField]
        [ReadOnly]
        EnableStateEnum inputState;

        [SerializeField]
        [ReadOnly]
        EnableStateEnum pauseState;

        /// <summary>
        /// Not serialized. It holds a copy made in SetGameState, so the caller's ref object is
        /// never kept here.
        /// </summary>
        CBDatabaseRef activeGameStateRef;

        [SerializeField]
        [ReadOnly]
        bool gameSessionRunning;
        
        void Awake() {
            this.SetGameState(this.initialGameStateRef);
        }

        public bool IsPressBuild() {
            return this.pressBuild;
        }

        public bool IsGameSessionRunning() {
            return this.gameSessionRunning;
        }

        /// <summary>
        /// Raises the session event even when a session is already running.
        /// </summary>
        public void StartGameSession() {
            this.gameSessionRunning = true;
            this.throwGameSessionStateChangedEvent(this.gameSessionRunning);
        }

        public void FinishGameSession() {
            this.gameSessionRunning = false;
            this.throwGameSessionStateChangedEvent(this.gameSessionRunning);
        }

        public float GetPlayTime() {
            return measurePlayTime.PlayTime;
        }

        public void SetGameState(CBDatabaseRef gameStateRef) {

            // A null ref is ignored, so once a state is set it can never go back to null.
            if (gameStateRef != null) {

                if (this.activeGameStateRef == null || this.activeGameStateRef.KeyId != gameStateRef.KeyId) {
                    // Stores a fresh ref with the same KeyId instead of the caller's object.
                    this.activeGameStateRef = new CBDatabaseRef(gameStateRef.KeyId);
                    this.throwGameStateChangedEvent(this.activeGameStateRef);
                }
            }

        }

        public CBDatabaseRef GetGameState() {
            return this.activeGameStateRef;
        }

        public bool InputEnabled() {
            // Only Enable counts as input on; any other value counts as disabled.
            return this.inputState == EnableStateEnum.Enable;
        }

        public EnableStateEnum GetInputState() {
            return this.inputState;
        }

        public void EnableInput() {
            this.SetInputState(EnableStateEnum.Enable);
        }

        public void DisableInput() {
            this.SetInputState(EnableStateEnum.Disable);
        }

        /// <summary>
        /// There is no change check, so listeners can receive the same state several times in a
        /// row.
        /// </summary>
        public void SetInputState(EnableStateEnum state) {
            this.inputState = state;
            if (this.InputStateChangedEvent != null) {
                this.InputStateChangedEvent(state);
            }
        }

        public bool IsGamePaused() {
            // For pause, Enable means paused and Disable means running.
            return this.pauseState == EnableStateEnum.Enable;
        }

        public EnableStateEnum GetPauseState() {
            return this.pauseState;
        }

        public void PauseGame() {
            this.SetPauseState(EnableStateEnum.Enable);
        }

        public void UnpauseGame() {
            this.SetPauseState(EnableStateEnum.Disable);
        }

        public void SetPauseState(EnableStateEnum state) {
            this.pauseState = state;
            if (this.PauseStateChangedEvent != null) {
                this.PauseStateChangedEvent(state);
            }
        }

        private void throwGameStateChangedEvent(CBDatabaseRef gameStateRef) {
            if (this.GameStateChangedEvent != null) {
                this.GameStateChangedEvent(gameStateRef);
            }
        }

        private void throwGameSessionStateChangedEvent(bool gamesSessionRunning) {
            if (this.GameSessionStateChangedEvent != null) {
                this.GameSessionStateChangedEvent(gamesSessionRunning);
            }
        }

    }
}
