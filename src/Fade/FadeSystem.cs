/*
 * Owns the one active fade component and drives its progress with a coroutine. StartFadeOperation
 * stops any running fade and starts a new one built by GetFadeOperation. GetFadeOperation uses the
 * default duration and colour wherever the configs do not override them. Fading in runs progress
 * from 1 to 0 and fading out from 0 to 1. Either way the fade resumes from the component's current
 * progress instead of restarting. Components are swapped through SetComponent, which resets the
 * new component's colour to the default and raises ComponentChangedEvent.
 */
using ZalveTec.Systems;
using ZalveTec.Utils;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Fade {
    public class FadeSystem : CBSystem {

        public delegate void ComponentChanged(AFadeComponent component);
        public event ComponentChanged ComponentChangedEvent;

        [Header("Default Component")]
        [SerializeField]
        private AFadeComponent defaultComponent;

        [Header("RunTime Data")]
        [SerializeField]
        [ReadOnly]
        private AFadeComponent activeComponent;

        [SerializeField]
        [ReadOnly]
        private bool isFading;

        [Header("Config")]
        [SerializeField]
        private float defaultFadeDuration = 2f;

        [SerializeField]
        Color defaultFadeColor = new Color(0.01f, 0.01f, 0.01f, 1f);

        /// <summary>
        /// Held so that a new fade can stop the old one, which keeps it to one fade at a time.
        /// </summary>
        private Coroutine currentCoroutine;


        public bool IsFading() {
            return isFading;
        }

        public Color ActiveFadeColor {
            get {
                return activeComponent.FadeColor;
            }
        }

        void Awake() {
            SetComponent(defaultComponent);
        }

        /// <summary>
        /// Only a real change resets the colour and raises the event, so setting the same component
        /// again does nothing.
        /// </summary>
        public void SetComponent(AFadeComponent component) {
            if (this.activeComponent != component) {
                this.activeComponent = component;
                updateComponent();
                throwComponentChangedEvent(component);
            }
        }

        public void ClearComponent() {
            SetComponent(null);
        }

        public AFadeComponent GetComponent() {
            return activeComponent;
        }

        /// <summary>
        /// A null component, as set by ClearComponent, is left alone.
        /// </summary>
        private void updateComponent() {
            if (this.activeComponent != null) {
                this.activeComponent.FadeColor = defaultFadeColor;
            }
        }

        /// <summary>
        /// StartCoroutine runs the new operation up to its first yield right away. With zero
        /// duration the fade has already ended and isFading is false by the time this returns.
        /// </summary>
        public void StartFadeOperation(InOutEnum type, FadeDurationConfig duration = null, FadeColorConfig color = null) {
            if (this.currentCoroutine != null) {
                StopCoroutine(this.currentCoroutine);
                this.currentCoroutine = null;
            }

            IEnumerator operation = this.GetFadeOperation(type, duration, color);
            this.currentCoroutine = StartCoroutine(operation);
        }

        public IEnumerator GetFadeOperation(InOutEnum type, FadeDurationConfig durationConfig = null, FadeColorConfig colorConfig = null) {
            IEnumerator operation = null;

            // A null config, or one without its override flag, falls back to the defaults
            // configured on this system.
            float fadeDuration = durationConfig != null && durationConfig.OverrideDuration ? durationConfig.Duration : this.defaultFadeDuration;
            Color c = (colorConfig != null && colorConfig.OverrideColor) ? colorConfig.Color : this.defaultFadeColor;

            switch (type) {
                case InOutEnum.In:
                    operation = this.fadeOperation(fadeDuration, 1f, 0f, c);
                    break;
                case InOutEnum.Out:
                    operation = this.fadeOperation(fadeDuration, 0f, 1f, c);
                    break;
            };

            return operation;
        }

        private IEnumerator fadeOperation(float duration, float start, float target, Color color) {

            this.isFading = true;
            // Setting the colour also sets progress to that colour's alpha on a component that
            // keeps progress in the alpha, so the progress is put back before it is read below.
            float progress = this.activeComponent.FadeProgress;
            this.activeComponent.FadeColor = color;
            this.activeComponent.FadeProgress = progress;

            if (duration > 0) {
                // The start time comes from the current progress, so an interrupted fade resumes.
                // Example: fading out from progress 0.5 with duration 2 starts t at 1, which
                // leaves one second to run.
                float t = Mathf.InverseLerp(start, target, this.activeComponent.FadeProgress) * duration;
                while (t <= duration) {
                    // Unscaled time keeps the fade moving even when Time.timeScale is zero.
                    t = t + Time.unscaledDeltaTime;
                    this.activeComponent.FadeProgress = Mathf.Lerp(start, target, Mathf.Clamp01(t / duration));
                    yield return null;
                }
            }

            // Progress is set exactly to the target, which covers zero duration and any rounding
            // left by the last step.
            this.activeComponent.FadeProgress = target;
            this.isFading = false;
        }

        private void throwComponentChangedEvent(AFadeComponent component) {
            if (ComponentChangedEvent != null) {
                ComponentChangedEvent.Invoke(component);
            }
        }

    }
}
