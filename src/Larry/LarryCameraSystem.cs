/*
 * Moves a camera component's bounds each frame toward a focus region, and lets callers pause that
 * tracking with eased transitions. LateUpdate damps toward bounds from GetFocusBounds and
 * GetCorrectedBounds unless overrideFocus is set. ApplyFocus and ClearFocus run a coroutine that
 * raises that flag, eases the bounds, and then leaves the flag on or off. Every bounds write goes
 * through applyCameraBounds, which clamps to the current screen bounds. Character, screen and
 * screen-size events either snap the camera or re-clamp it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using ZalveTec.Databases;
using ZalveTec.Cameras;
using ZalveTec.Systems;
using ZalveTec.Extensions;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    public partial class LarryCameraSystem : CBSystem
    {
        #region Editor Fields
        [Header("Focus Config")]
        [SerializeField] private LarryCameraFocusConfig defaultFocusConfig;
        [SerializeField] private LarryCameraFocusTarget defaultFocusTarget;
        [SerializeField] private LarryCameraAspectRatioConfig defaultAspectRatioConfig;

        [Header("Config")]
        [SerializeField] private LarryCameraMovementConfig defaultMovementConfig;
        [SerializeField] private LarryCameraMovementConfig defaultZoomConfig;

        [Header("System Dependencies")]
        [SerializeField] private CameraSystem cameraSystem;
        [SerializeField] private CharacterSystem characterSystem;
        [SerializeField] private ScreenSystem screenSystem;

        [Header("RunTime Data")]
        [SerializeField] [ReadOnly] private LarryCameraFocusConfig activeFocusConfig;
        [SerializeField] [ReadOnly] private LarryCameraFocusTarget activeFocusTarget;
        [SerializeField] [ReadOnly] private LarryCameraAspectRatioConfig activeAspectRatioSettings;
        [SerializeField] [ReadOnly] private LarryCameraMovementConfig activeMovementConfig;
        [SerializeField] [ReadOnly] private LarryCameraMovementConfig activeZoomConfig;

        [Space]
        [SerializeField] [ReadOnly] private LarryCameraComponent currentComponent;
        [SerializeField] [ReadOnly] private ScreenBoundsComponent currentScreenBounds;

        [Space]
        [SerializeField] [ReadOnly] private bool overrideFocus;
        /// <summary>
        /// True from the start of updateFocus until its final snap, and exposed through
        /// IsFocusUpdataRunning.
        /// </summary>
        [SerializeField] [ReadOnly] private bool focusUpdateRunning;

        [Space]
        [SerializeField] [ReadOnly] private PostProcessProfile activeEffectProfile;
        #endregion

        #region Private Members
        /// <summary>
        /// Handle of the running ApplyFocus or ClearFocus transition, kept so a new transition can
        /// stop it first and only one runs at a time.
        /// </summary>
        private Coroutine focusCoroutine;
        #endregion

        #region Properties
        public bool IsFocusUpdataRunning
        {
            get { return focusUpdateRunning; }
        }
        #endregion

        #region Initializers
        private void Start()
        {
            // Start runs after OnEnable and before the first frame update, so the defaults here
            // replace any Set call made earlier.
            activeFocusConfig = defaultFocusConfig;
            activeFocusTarget = defaultFocusTarget;
            activeAspectRatioSettings = defaultAspectRatioConfig;

            activeMovementConfig = defaultMovementConfig;
            activeZoomConfig = defaultZoomConfig;
        }

        private void OnEnable()
        {
            characterSystem.CurrentCharacterChangedEvent += onCharacterChangedEvent;
            cameraSystem.ScreenSizeChangedEvent += onScreenSizeChangedEvent;
            screenSystem.ScreenEnterEvent += onScreenChangedEvent;
        }

        private void OnDisable()
        {
            characterSystem.CurrentCharacterChangedEvent -= onCharacterChangedEvent;
            cameraSystem.ScreenSizeChangedEvent -= onScreenSizeChangedEvent;
            screenSystem.ScreenEnterEvent -= onScreenChangedEvent;
        }

        private void OnDestroy()
        {
            // Removing a handler that OnDisable already removed has no effect.
            characterSystem.CurrentCharacterChangedEvent -= onCharacterChangedEvent;
            cameraSystem.ScreenSizeChangedEvent -= onScreenSizeChangedEvent;
            screenSystem.ScreenEnterEvent -= onScreenChangedEvent;
        }
        #endregion

        #region Updaters
        private void LateUpdate()
        {
            Bounds currentBounds, correctedBounds;
            // Each check feeds the next, and if any returns false the camera stays put this frame.
            // Bounds is a struct, so the argument is copied before the out parameter overwrites
            // correctedBounds.
            if (currentComponent != null && !overrideFocus && currentComponent.GetCameraBounds(out currentBounds) && GetFocusBounds(currentBounds, out correctedBounds) && GetCorrectedBounds(correctedBounds, out correctedBounds))
            {
                // The SmoothDamp velocities are stored on the component so damping carries over
                // between frames; locals alone would restart it from zero every frame.
                Vector3 positionVelocity = currentComponent.MovementVelocity;
                Vector3 sizeVelocity = currentComponent.ZoomVelocity;

                Vector3 positionTransition = Vector3.SmoothDamp(currentBounds.center, correctedBounds.center, ref positionVelocity, activeMovementConfig.SmoothTime, activeMovementConfig.MaxSpeed);
                // Size is damped with the zoom config, separately from the position, so panning
                // and zooming can settle at different rates. Each config's SmoothTime sets how
                // quickly its value settles, and its MaxSpeed caps the rate of change.
                Vector3 sizeTransition = Vector3.SmoothDamp(currentBounds.size, correctedBounds.size, ref sizeVelocity, activeZoomConfig.SmoothTime, activeZoomConfig.MaxSpeed);

                applyCameraBounds(new Bounds(positionTransition, sizeTransition));

                currentComponent.MovementVelocity = positionVelocity;
                currentComponent.ZoomVelocity = sizeVelocity;
            }
        }
        #endregion

        #region Modifiers
        /// <summary>
        /// Passing null restores the default instead of leaving no config. The other Set methods
        /// follow the same rule, and each Clear method passes the default.
        /// </summary>
        public void SetFocusConfig(LarryCameraFocusConfig focusConfig)
        {
            activeFocusConfig = focusConfig;

            if (activeFocusConfig == null) {
                activeFocusConfig = defaultFocusConfig;
            }
        }

        public void ClearFocusConfig()
        {
            SetFocusConfig(defaultFocusConfig);
        }

        public void SetFocusTarget(LarryCameraFocusTarget focusTarget)
        {
            activeFocusTarget = focusTarget;

            if (activeFocusTarget == null) {
                activeFocusTarget = defaultFocusTarget;
            }
        }

        public void ClearFocusTarget()
        {
            SetFocusTarget(defaultFocusTarget);
        }

        public void SetAspectRatioConfig(LarryCameraAspectRatioConfig aspectRatioConfig)
        {
            activeAspectRatioSettings = aspectRatioConfig;

            if (activeAspectRatioSettings == null) {
                activeAspectRatioSettings = defaultAspectRatioConfig;
            }
        }

        public void ClearAspectRatioConfig()
        {
            SetAspectRatioConfig(defaultAspectRatioConfig);
        }

        public void SetMovementConfig(LarryCameraMovementConfig movementConfig)
        {
            activeMovementConfig = movementConfig;

            if (activeMovementConfig == null) {
                activeMovementConfig = defaultMovementConfig;
            }
        }

        public void ClearMovementConfig()
        {
            SetMovementConfig(defaultMovementConfig);
        }

        public void SetZoomConfig(LarryCameraMovementConfig zoomConfig)
        {
            activeZoomConfig = zoomConfig;

            if (activeZoomConfig == null) {
                activeZoomConfig = defaultZoomConfig;
            }
        }

        public void ClearZoomConfig()
        {
            SetZoomConfig(defaultZoomConfig);
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Eases to the given bounds and keeps the camera there, because the override flag stays on
        /// afterwards. LateUpdate tracking stays paused until ClearFocus runs. The bounds pass
        /// through GetCorrectedBounds but not GetFocusBounds.
        /// </summary>
        public void ApplyFocus(Bounds bounds, float easingDuration, Easing.Type easingType)
        {
            if (currentComponent == null) {
                return;
            }

            if (focusCoroutine != null) {
                StopCoroutine(focusCoroutine);
                focusCoroutine = null;
            }

            Bounds currentBounds;
            Bounds correctedBounds = bounds;
            if (currentComponent.GetCameraBounds(out currentBounds) && GetCorrectedBounds(correctedBounds, out correctedBounds)) {
                var updateFocusEnumerator = updateFocusOverride(updateFocus(currentBounds, correctedBounds, easingDuration, easingType), true, true);
                focusCoroutine = StartCoroutine(updateFocusEnumerator);
            }
        }

        /// <summary>
        /// Eases from the current bounds back to the tracked focus bounds and then clears
        /// overrideFocus. LateUpdate then resumes from where the transition ended, without a jump.
        /// </summary>
        public void ClearFocus(float easingDuration, Easing.Type easingType)
        {
            if (currentComponent == null) {
                return;
            }
            if (focusCoroutine != null) {
                StopCoroutine(focusCoroutine);
                focusCoroutine = null;
            }

            Bounds currentBounds;
            Bounds correctedBounds;
            if (currentComponent.GetCameraBounds(out currentBounds) && GetFocusBounds(currentBounds, out correctedBounds) && GetCorrectedBounds(correctedBounds, out correctedBounds)) {
                var updateFocusEnumerator = updateFocusOverride(updateFocus(currentBounds, correctedBounds, easingDuration, easingType), true, false);
                focusCoroutine = StartCoroutine(updateFocusEnumerator);
            }
        }
        #endregion

        #region Effect Methods
        public void SetPostEffectProfile(PostProcessProfile effectProfile)
        {
            // Only a changed profile is pushed to the component, and null is passed on as well, as
            // ClearPostEffectProfile does.
            if (activeEffectProfile != effectProfile) {
                activeEffectProfile = effectProfile;
                if (currentComponent != null) {
                    currentComponent.CopyEffectSettings(activeEffectProfile);
                }
            }
        }

        public void ClearPostEffectProfile()
        {
            SetPostEffectProfile(null);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets overrideFocus before the wrapped transition and sets it to endState afterwards.
        /// Unity runs the yielded enumerator as a nested coroutine and resumes here once it
        /// finishes.
        /// </summary>
        private IEnumerator updateFocusOverride(IEnumerator enumerator, bool startState, bool endState)
        {
            overrideFocus = startState;
            yield return enumerator;
            overrideFocus = endState;
        }

        private IEnumerator updateFocus(Bounds initialBounds, Bounds targetBounds, float easingDuration, Easing.Type easingType)
        {
            focusUpdateRunning = true;

            // A zero or negative duration skips the loop and snaps straight to the target.
            // StartCoroutine runs up to the first yield at once, so that snap happens in the
            // calling frame.
            if (easingDuration > 0) {
                Easing.Function easingFunc = Easing.GetFunction(easingType);

                float easingTime = 0;
                while (easingTime < easingDuration) {
                    // Time is added before evaluating, so the first frame is already partway
                    // along. For example, a duration of 0.5 with 0.2-second frames gives ratios
                    // 0.4, 0.8 and 1.2.
                    easingTime += Time.deltaTime;

                    var t = easingFunc(0, 1, easingTime / easingDuration);
                    var center = Vector3.Lerp(initialBounds.center, targetBounds.center, t);
                    var size = Vector3.Lerp(initialBounds.size, targetBounds.size, t);
                    var cameraBounds = new Bounds(center, size);
                    
                    applyCameraBounds(cameraBounds);

                    yield return null;
                }
            }

            // This explicit snap puts the camera exactly on the target, even when the last ratio
            // went past 1 or the loop was skipped.
            applyCameraBounds(targetBounds);
            focusUpdateRunning = false;
        }

        #endregion

        #region Getters / Setters
        public void SetComponent(LarryCameraComponent component)
        {
            // Assigning the same component again does nothing. A new component takes over the
            // effect settings from the old one and snaps straight to its focus bounds, without
            // damping.
            if (currentComponent != component) {
                if (currentComponent != null) {
                    currentComponent.ClearEffectSettings();
                }
                currentComponent = component;
                if (currentComponent != null) {
                    currentComponent.CopyEffectSettings(activeEffectProfile);
                }

                updateCameraBounds();
            }
        }

        public void ClearComponent()
        {
            SetComponent(null);
        }

        public LarryCameraComponent GetComponent()
        {
            return currentComponent;
        }

        public void SetScreenBoundComponent(ScreenBoundsComponent screenBounds)
        {
            currentScreenBounds = screenBounds;
            
            // Re-applies the camera's current bounds so they are clamped into the new screen
            // bounds at once; passing null leaves them unclamped.
            resetCameraBounds();
        }

        public ScreenBoundsComponent GetScreenBoundComponent()
        {
            return currentScreenBounds;
        }
        #endregion

        #region Private Callback Methods
        private void applyCameraBounds(Bounds targetBounds)
        {
            // Without a component the write is ignored; with screen bounds, the target is first
            // restricted to them by RestrictBounds.
            if (currentComponent != null) {
                ScreenBoundsComponent screenBounds = GetScreenBoundComponent();
                if (screenBounds != null) {
                    targetBounds = BoundsExtensions.RestrictBounds(screenBounds.GetBounds(), targetBounds);
                }

                currentComponent.SetCameraBounds(targetBounds);
            }
        }

        /// <summary>
        /// Snaps to the corrected focus bounds without damping. It does not check overrideFocus, so
        /// it also moves the camera during a transition.
        /// </summary>
        private void updateCameraBounds()
        {
            Bounds currentBounds, focusBounds, correctedBounds;
            if (currentComponent != null && currentComponent.GetCameraBounds(out currentBounds) && GetFocusBounds(currentBounds, out focusBounds) && GetCorrectedBounds(focusBounds, out correctedBounds)) {
                applyCameraBounds(correctedBounds);
            }
        }

        /// <summary>
        /// Keeps the camera where it is and only re-clamps it to the current screen bounds.
        /// </summary>
        private void resetCameraBounds()
        {
            Bounds currentBounds;
            if (currentComponent != null && currentComponent.GetCameraBounds(out currentBounds)) {
                applyCameraBounds(currentBounds);
            }
        }
        #endregion

        #region Callback Methods
        /// <summary>
        /// Character changes and screen entry change what should be in focus, so both snap the
        /// camera to the new focus bounds.
        /// </summary>
        private void onCharacterChangedEvent(CBDatabaseRef characterRef, CharacterComponent character)
        {
            updateCameraBounds();
        }

        private void onScreenChangedEvent(CBDatabaseRef screenId, ScreenInfo screenInfo)
        {
            updateCameraBounds();
        }

        private void onScreenSizeChangedEvent(Vector2 screenSize)
        {
            // A screen size change only needs the existing bounds re-clamped, not a new focus.
            resetCameraBounds();
        }
        #endregion
    }
}
