/*
 * Moves the game between screens and plain scenes. It stores the current screen in savegame data,
 * loads the scene asynchronously, raises start, finish and enter events, and applies each screen's
 * walkmap, tintmap and camera bounds. LoadScreen starts handleScreenChange, which sets the loading
 * game state, loads the scene, fires ScreenChangeFinishedEvent, and then waits until EnterScreen
 * is called. Only then does it fire ScreenEnterEvent, start the enter or menu action, and restore
 * the game state. The loadingScene flag allows one load at a time, and a load request made during
 * a load starts nothing.
 */
using ZalveTec.AI;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Fade;
using ZalveTec.GlobalState;
using ZalveTec.References;
using ZalveTec.Systems;
using ZalveTec.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(SystemManager))]
    [DisallowMultipleComponent]
    public class ScreenSystem : CBSystem
	{
        [Header("System dependencies")]
        [SerializeField] private GlobalStateSystem stateSystem = null;
        [SerializeField] private ActionSystem actionSystem = null;
        [SerializeField] private FadeSystem fadeSystem = null;
        [SerializeField] private PathfindingSystem pathfindingSystem = null;
        [SerializeField] private LarryCameraSystem larryCameraSystem = null;

        [Header("Config")]
        [SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef loadingStateReference;
        [SerializeField, CBDatabaseRefType(typeof(GameStateDatabase))] private CBDatabaseRef gameStateReference;
        [SerializeField] 
        [Space]
        [ReorderableList(true, "SceneName", false, "")] private SceneRefList menuScenes;

        [Header("Savegame Entries")]
        [SerializeField] private ScreenSystemSavegameEntry systemData;
        [SerializeField] private ScreenSavegameEntry screenData;

        [Header("RunTime Data")]
        [ReadOnly, SerializeField]
        private ScreenInfo currentScreenInfo;
        [ReadOnly, SerializeField]
        private bool loadingScene = false;
        [ReadOnly, SerializeField]
        private bool screenLoaded = false;
        [ReadOnly, SerializeField]
        private bool screenInitialized = false;
        [ReadOnly, SerializeField]
        private TintmapController tintmapController = null;

        public delegate void ScreenDelegate(CBDatabaseRef targetScreenRef);
        public delegate void ScreenInfoDelegate (CBDatabaseRef targetScreenRef, ScreenInfo screenInfo);
        public delegate void EmptyDelegate();
        public event ScreenDelegate ScreenChangeStartedEvent;
        public event ScreenDelegate ScreenChangeFinishedEvent;
        public event ScreenInfoDelegate ScreenEnterEvent;
        public event EmptyDelegate SceneChangeStartedEvent;
        public event EmptyDelegate SceneChangeFinishedEvent;

        /// <summary>
        /// Both flags must be set. screenInitialized comes only from EnterScreen, so after
        /// LoadScene this stays true until EnterScreen runs.
        /// </summary>
        public bool IsScreenChanging () {
            return !screenLoaded || !screenInitialized;
        }

        [Serializable]
        private class SceneRefList : ReorderableList<SceneRef>
        { }

        private void OnEnable () {
            systemData.RegisterListeners();
            screenData.RegisterListeners();
        }

        private void OnDisable () {
            systemData.DeregisterListeners();
            screenData.DeregisterListeners();
        }

        private void OnDestroy () {
            systemData.DeregisterListeners();
            screenData.DeregisterListeners();
        }

        public void RegisterTintmapController (TintmapController controller) {
            this.tintmapController = controller;
        }

        public ScreenInfo GetCurrentScreenInfo () {
            return currentScreenInfo;
        }

        public void SetCurrentScreenInfo(ScreenInfo screenInfo) {
            this.currentScreenInfo = screenInfo;
        }

        public CBDatabaseRef GetCurrentScreen () {
            // Wraps the stored key in a new reference on each call.
            var currentScreenRef = new CBDatabaseRef(systemData.GetCurrentScreen());
            return currentScreenRef;
        }

        public void SetScreenVisited (CBDatabaseRef screenRef) {
            screenData.SetScreenVisited(screenRef.KeyId);
        }

        public bool GetScreenVisited (CBDatabaseRef screenRef) {
            return screenData.GetScreenVisitied(screenRef.KeyId);
        }

        public bool IsCurrentScreen (CBDatabaseRef ScreenRef) {
            // Matches by key only, and returns false before any ScreenInfo has been set.
            return currentScreenInfo != null && systemData.GetCurrentScreen() == ScreenRef.KeyId;
        }

        public bool IsMenuActive () {
            // True when any configured menu scene name resolves to the currently active scene.
            return menuScenes.InternalList.Exists((t) => {
                return SceneManager.GetSceneByName(t.SceneName) == SceneManager.GetActiveScene();
            });
        }

        public bool IsActiveSceneCurrentScreen () {
            var activeSceneName = SceneManager.GetActiveScene().name;
            return activeSceneName == screenData.GetSceneName(systemData.GetCurrentScreen());
        }

        public Sprite GetThumbnailSprite () {
            var currentScreenRef = GetCurrentScreen();
            return screenData.GetThumbnail(currentScreenRef.KeyId);
        }

        public void SetBackgroundMusic (CBDatabaseRef screenRef, CBDatabaseRef backgroundMusicRef) {
            screenData.SetBackgroundMusic(screenRef.KeyId, backgroundMusicRef.KeyId);
        }

        public CBDatabaseRef GetBackgroundMusic (CBDatabaseRef screenRef) {
            var backgroundMusic = screenData.GetBackgroundMusic(screenRef.KeyId);
            return new CBDatabaseRef(backgroundMusic);
        }

        public void SetScreenName (CBDatabaseRef screenRef, CBDatabaseRef textRef) {
            screenData.SetScreenName(screenRef.KeyId, textRef.KeyId);
        }

        public CBDatabaseRef GetScreenName (CBDatabaseRef screenRef) {
            var textRef = screenData.GetScreenName(screenRef.KeyId);
            return new CBDatabaseRef(textRef);
        }

        public void SetWalkmap (ScreenWalkmapRef targetWalkmap) {
            screenData.SetWalkmap(targetWalkmap.ScreenRef.KeyId, targetWalkmap.WalkmapName);
            // The value is stored in every case but applied at once only for the current screen.
            // Other screens pick it up when EnterScreen runs for them.
            if (IsCurrentScreen(targetWalkmap.ScreenRef)) {
                updateWalkmap();
            }
        }

        public void SetTintmap (ScreenTintmapRef targetTintmap) {
            screenData.SetTintmap(targetTintmap.ScreenRef.KeyId, targetTintmap.TintmapName);
            if (IsCurrentScreen(targetTintmap.ScreenRef)) {
                updateTintmap();
            }
        }

        public void SetScreenBounds(ScreenBoundsRef targetBoundsRef) {
            screenData.SetBounds(targetBoundsRef.ScreenRef.KeyId, targetBoundsRef.BoundsName);
            if (IsCurrentScreen(targetBoundsRef.ScreenRef)) {
                updateScreenBounds();
            }
        }

        /// <summary>
        /// Looks up the map name stored for the current screen in currentScreenInfo, so
        /// currentScreenInfo must already belong to the loaded scene.
        /// </summary>
        private void updateWalkmap () {
            var mapName = screenData.GetWalkmap(systemData.GetCurrentScreen());
            var mapComponent = currentScreenInfo.GetWalkmap(mapName);
            pathfindingSystem.SetPathFindingMap(mapComponent.LinkedMap);
        }

        private void updateTintmap () {
            var mapName = screenData.GetTintmap(systemData.GetCurrentScreen());
            var tintmapData = currentScreenInfo.GetTintmap(mapName);
            tintmapController.Tintmap = tintmapData;
        }

        private void updateScreenBounds () {
            var mapName = screenData.GetBounds(systemData.GetCurrentScreen());
            var boundsComponent = currentScreenInfo.GetBounds(mapName);
            larryCameraSystem.SetScreenBoundComponent(boundsComponent);
        }

        public void LoadScreen(CBDatabaseRef targetScreenRef, string enterActionId = null)
        {
            // The screen is recorded before the loading check, so a call made during a load
            // changes the stored current screen even though no new load starts.
            systemData.SetCurrentScreen(targetScreenRef.KeyId);
            var sceneName = screenData.GetSceneName(targetScreenRef.KeyId);

            if (!loadingScene) {
                loadingScene = true;
                // IsMenuActive is evaluated before the new scene replaces the active one, so it
                // tells whether the player is leaving a menu scene.
                StartCoroutine(handleScreenChange(targetScreenRef, sceneName, enterActionId, IsMenuActive()));
            }
        }

        public void LoadScene(String sceneName)
        {
            if (!loadingScene)
            {
                loadingScene = true;
                StartCoroutine(handleSceneChange(sceneName));
            }
        }

        /// <summary>
        /// Setting screenInitialized here releases the wait loop in handleScreenChange. The three
        /// updates need currentScreenInfo for the new scene, so set it first.
        /// </summary>
        public void EnterScreen () {
            updateWalkmap();
            updateTintmap();
            updateScreenBounds();
            screenInitialized = true;
        }

        private IEnumerator handleScreenChange(CBDatabaseRef targetScreenRef, String sceneName, String enterActionId, bool isMenuSceneActive = false)
        {
            // Start the load cycle
            loadingScene = true;
            stateSystem.SetGameState(loadingStateReference);
            screenInitialized = false;
            screenLoaded = false;

            // Poke the internal event to notify everyone about the screen change
            throwScreenChangeStartedEvent(targetScreenRef);

            // Loading
            Debug.Log(string.Format("[SCREEN] Started Loading Scene at {0} [Scene: {1}]", Time.realtimeSinceStartup, sceneName));
            // Yields one frame after the start event before the load begins.
            yield return null;
            yield return loadScene(sceneName, LoadSceneMode.Single);
            Debug.Log(string.Format("[SCREEN] Finished Loading Scene at {0} [Scene: {1}]", Time.realtimeSinceStartup, sceneName));
            // Forces a collection after the single-mode load has replaced the previous scene.
            System.GC.Collect();

            // Adapt state
            throwScreenChangeFinishedEvent(targetScreenRef);

            // Wait for setup to finish
            while (!screenInitialized) {
                yield return null;
            }

            // Trigger enter action
            Debug.Log(string.Format("[SCREEN] Enter Screen called at {0} [Scene: {1}]", Time.realtimeSinceStartup, sceneName));
            throwScreenEnterEvent(targetScreenRef, currentScreenInfo);

            // Redundant state flagging as back up
            screenLoaded = true;

            // This function is called after the state transition has finished
            if (! string.IsNullOrEmpty(enterActionId)) {
                var enterAction = currentScreenInfo.GetEnterAction(enterActionId);
                actionSystem.StartAction(enterAction);
            } else if (isMenuSceneActive) {
                var menuAction = currentScreenInfo.GetMenuEnterAction();
                actionSystem.StartAction(menuAction);
            }


            // Set Global State
            stateSystem.SetGameState(gameStateReference);

            // Cleared last, so a new load can start only after the game state has been restored.
            loadingScene = false;
        }

        private IEnumerator handleSceneChange (String sceneName)
        {
            // Start the load cycle
            loadingScene = true;
            stateSystem.SetGameState(loadingStateReference);
            screenInitialized = false;
            screenLoaded = false;

            // Poke the internal event to notif everyone about the scene change
            throwSceneChangeStartedEvent();

            // Loading
            Debug.Log(string.Format("[SCREEN] Started Loading Scene at {0} [Scene: {1}]", Time.realtimeSinceStartup, sceneName));
            // Waits for the fade-out before loading; the screen path loads without this fade.
            yield return fadeSystem.GetFadeOperation(InOutEnum.Out);
            yield return loadScene(sceneName, LoadSceneMode.Single);
            Debug.Log(string.Format("[SCREEN] Finished Loading Scene at {0} [Scene: {1}]", Time.realtimeSinceStartup, sceneName));
            System.GC.Collect();

            // Adapt state
            throwSceneChangeFinishedEvent();
            // screenInitialized stays false here, so IsScreenChanging still reports true.
            screenLoaded = true;

            // Set Global State
            stateSystem.SetGameState(gameStateReference);

            loadingScene = false;
        }

        private IEnumerator loadScene (string sceneName, LoadSceneMode mode) {
            
            // passing the LoadSceneMode as additive will cause issues with
            // UnloadUnusedAssets, it will unload any asset loaded as well
            var loadingOperation = SceneManager.LoadSceneAsync(sceneName, mode);
            // While activation is held back, Unity stops reporting progress at 0.9. The first loop
            // therefore waits for 0.9, then activation is allowed and the second loop waits for
            // isDone.
            loadingOperation.allowSceneActivation = false;

            while (loadingOperation.progress < 0.9f) {
                yield return null;
            }

            loadingOperation.allowSceneActivation = true;

            while (! loadingOperation.isDone) {
                yield return null;
            }
        }

        /// <summary>
        /// The null check avoids invoking an event that has no subscribers; the other throw methods
        /// follow the same pattern.
        /// </summary>
        private void throwScreenChangeStartedEvent(CBDatabaseRef targetScreenRef)
        {
            if (ScreenChangeStartedEvent != null)
            {
                ScreenChangeStartedEvent(targetScreenRef);
            }
        }

        private void throwScreenChangeFinishedEvent(CBDatabaseRef targetScreenRef)
        {
            if (ScreenChangeFinishedEvent != null)
            {
                ScreenChangeFinishedEvent(targetScreenRef);
            }
        }

        private void throwScreenEnterEvent(CBDatabaseRef screenRef, ScreenInfo screenInfo)
        {
            if (ScreenEnterEvent != null)
            {
                ScreenEnterEvent(screenRef, screenInfo);
            }
        }

        private void throwSceneChangeStartedEvent()
        {
            if (SceneChangeStartedEvent != null)
            {
                SceneChangeStartedEvent();
            }
        }

        private void throwSceneChangeFinishedEvent()
        {
            if (SceneChangeFinishedEvent != null)
            {
                SceneChangeFinishedEvent();
            }
        }
    }
}
