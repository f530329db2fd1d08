/*
 * Camera fade component that keeps colour and progress in one colour value, with progress stored
 * as its alpha. After the camera renders, it draws that colour as a full-screen quad. It registers
 * with FadeSystem in Awake, can make itself the active component when enabled, and can step down
 * when disabled or destroyed. It owns the material it creates.
 */
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Fade {
    [RequireComponent(typeof(Camera))]
    public class SimpleFadeComponent : AFadeComponent, CBComponent<FadeSystem> {

        [Header("Activation Config")]
        [SerializeField]
        private bool ActivateWhenEnabled;

        [SerializeField]
        private bool DeactivateWhenDisabled;

        [Header("Runtime Data")]
        [SerializeField, ReadOnly]
        private Material fadeMaterial;

        FadeSystem fadeSystem;

        [SerializeField, ReadOnly]
        Color currentFadeColor = new Color(0f, 0f, 0f, 0f);

        Color tempFadeColor;


        /// <summary>
        /// Copies all four channels, so setting the colour replaces the stored progress as well.
        /// </summary>
        internal override Color FadeColor {
            get {
                return currentFadeColor;
            }
            set {
                currentFadeColor.r = value.r;
                currentFadeColor.g = value.g;
                currentFadeColor.b = value.b;
                currentFadeColor.a = value.a;
            }
        }

        internal override float FadeProgress {
            get {
                return currentFadeColor.a;
            }
            set {
                currentFadeColor.a = value;
            }
        }

        /// <summary>
        /// Keeps the first system registered and ignores later calls.
        /// </summary>
        public void RegisterSystem(FadeSystem System) {
            if (this.fadeSystem == null) {
                this.fadeSystem = System;
            }
        }

        void Awake() {
            RegisterSystem(SystemManager.GetSystem<FadeSystem>());

            // Each component creates its own material and destroys it in OnDestroy.
            fadeMaterial = new Material(Shader.Find("ZalveTec/FadeShader"));

        }

        void OnEnable() {
            if (ActivateWhenEnabled) {
                fadeSystem.SetComponent(this);
            }
        }

        void OnDisable() {
            if (DeactivateWhenDisabled) {
                // Clears only while this is still the active component, so a component set in the
                // meantime stays active.
                if (fadeSystem.GetComponent() == this) {
                    fadeSystem.ClearComponent();
                }
            }
        }

        void OnDestroy() {
            if (fadeMaterial != null) {
                Destroy(fadeMaterial);
            }

            if (fadeSystem.GetComponent() == this) {
                fadeSystem.ClearComponent();
            }

        }



        /// <summary>
        /// Negative channels are clamped to zero. Nothing is drawn while alpha is zero, so a fully
        /// faded-in camera costs no draw.
        /// </summary>
        void OnPostRender() {

            tempFadeColor.r = Mathf.Max(currentFadeColor.r, 0f);
            tempFadeColor.g = Mathf.Max(currentFadeColor.g, 0f);
            tempFadeColor.b = Mathf.Max(currentFadeColor.b, 0f);
            tempFadeColor.a = Mathf.Max(currentFadeColor.a , 0f);

            if (tempFadeColor.a > 0f) {
                fadeMaterial.color = tempFadeColor;

                fadeMaterial.SetPass(0);

                GL.PushMatrix();
                // LoadOrtho maps the viewport to the 0 to 1 range, so the quad below covers the
                // whole screen.
                GL.LoadOrtho();

                GL.Begin(GL.QUADS);
                GL.Vertex3(0f, 0f, 0f);
                GL.Vertex3(0f, 1f, 0f);
                GL.Vertex3(1f, 1f, 0f);
                GL.Vertex3(1f, 0f, 0f);
                GL.End();
                GL.PopMatrix();
            }                        
        }
    }
}
