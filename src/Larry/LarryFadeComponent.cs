/*
 * Drives a LarryFade effect on a post-processing profile and offers this component to FadeSystem
 * and LarryFadeSystem as the active fade component. Each property looks up the LarryFade settings
 * on every access. Getters fall back to black, 0, Simple or null when the profile has none, and
 * setters then do nothing. Enabling and disabling switch the effect's enabled flag and, if
 * configured, register or release this component with both systems. LateUpdate keeps the effect's
 * centre on the character's viewport position.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

using ZalveTec.Fade;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class LarryFadeComponent : AFadeComponent, CBComponent<FadeSystem>, CBComponent<LarryFadeSystem>
    {
        [Header("References")]
        [SerializeField] PostProcessProfile postProfile;

        [Header("Activation Config")]
        [SerializeField] bool ActivateWhenEnabled = false;
        [SerializeField] bool DeactivateWhenDisabled = false;

        /// <summary>
        /// These fields are static, so all instances share the same system references. Awake
        /// fetches them only if none were registered.
        /// </summary>
        static FadeSystem fadeSystem;
        static LarryFadeSystem larryFadeSystem;

        internal override Color FadeColor
        {
            get
            {
                if (postProfile.TryGetSettings(out LarryFade larryFade))
                {
                    return larryFade.color.GetValue<Color>();
                }

                return Color.black;
            }
            set
            {
                if (postProfile.TryGetSettings(out LarryFade larryFade))
                {
                    // Override stores the value and turns on its override flag, so the profile
                    // uses it instead of its own value.
                    larryFade.color.Override(value);
                }
            }
        }

        internal override float FadeProgress
        {
            get
            {
                if (postProfile.TryGetSettings(out LarryFade larryFade))
                {
                    return larryFade.progress.GetValue<float>();
                }

                return 0f;
            }
            set
            {
                if (postProfile.TryGetSettings(out LarryFade larryFade))
                {
                    larryFade.progress.Override(value);
                }
            }
        }

        internal LarryFadeModeEnum FadeMode
        {
            get
            {
                if (postProfile.TryGetSettings(out LarryFade larryFade))
                {
                    return larryFade.mode.GetValue<LarryFadeModeEnum>();
                }

                return LarryFadeModeEnum.Simple;
            }
            set
            {
                if (postProfile.TryGetSettings(out LarryFade larryFade))
                {
                    larryFade.mode.Override(value);
                }
            }
        }

        internal Texture FadeMask
        {
            get
            {
                if (postProfile.TryGetSettings(out LarryFade larryFade))
                {
                    return larryFade.mask.GetValue<Texture>();
                }

                return null;
            }
            set
            {
                if (postProfile.TryGetSettings(out LarryFade larryFade))
                {
                    larryFade.mask.Override(value);
                }
            }
        }

        public void RegisterSystem(FadeSystem System) { fadeSystem = System; }
        public void RegisterSystem(LarryFadeSystem System) { larryFadeSystem = System; }

        void Awake()
        {
            //fallback
            if (fadeSystem == null) RegisterSystem(SystemManager.GetSystem<FadeSystem>());
            if (larryFadeSystem == null) RegisterSystem(SystemManager.GetSystem<LarryFadeSystem>());
        }

        void OnEnable()
        {
            if (postProfile.TryGetSettings(out LarryFade larryFade))
            {
                // The effect is switched on whenever this component is enabled.
                // ActivateWhenEnabled only controls registration with the systems.
                larryFade.enabled.Override(true);
            }

            if (ActivateWhenEnabled)
            {
                fadeSystem.SetComponent(this);
                larryFadeSystem.SetComponent(this);
            }
        }

        void OnDisable()
        {
            if (postProfile.TryGetSettings(out LarryFade larryFade))
            {
                larryFade.enabled.Override(false);
            }

            if (DeactivateWhenDisabled)
            {
                // A system's slot is cleared only while this component still occupies it, so a
                // component that took over since then stays registered. The cast makes both sides
                // AFadeComponent for the comparison.
                if (fadeSystem.GetComponent() == (AFadeComponent)this)
                {
                    fadeSystem.ClearComponent();
                }

                if (larryFadeSystem.GetComponent() == this)
                {
                    larryFadeSystem.ClearComponent();
                }
            }
        }

        void OnDestroy()
        {
            if (postProfile.TryGetSettings(out LarryFade larryFade))
            {
                // Drops the override flags of enabled, mode, color and mask, so the profile falls
                // back to its own values for those four after this component is gone.
                larryFade.enabled.overrideState = false;
                larryFade.mode.overrideState = false;
                larryFade.color.overrideState = false;
                larryFade.mask.overrideState = false;
            }

            // Unlike OnDisable, this release happens on destroy whatever DeactivateWhenDisabled
            // says, as long as the system still holds this component.
            if (fadeSystem.GetComponent() == (AFadeComponent)this)
            {
                fadeSystem.ClearComponent();
            }

            if (larryFadeSystem.GetComponent() == this)
            {
                larryFadeSystem.ClearComponent();
            }
        }

        void LateUpdate()
        {
            // LateUpdate runs after every Update, so the centre uses character positions moved
            // during this frame.
            if (postProfile.TryGetSettings(out LarryFade larryFade))
            {
                larryFade.center.Override(larryFadeSystem.GetCharacterViewportPosition());
            }
        }
    }
}
