/*
 * Character animator that holds a Unity Animator reference and shows or hides the character
 * through the Renderer found on the same GameObject. Its start and stop overrides do nothing with
 * the animator: startAnimation always returns null and stopAnimation has no body. Visibility,
 * bounds and the renderer itself all come from the one Renderer cached in Awake.
 */
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class UnityCharacterAnimator : CharacterAnimator
    {
        [Header("References")]
        [SerializeField]
        Animator animator;

        [Header("Config")]
        [SerializeField]
        [UnityAnimationState("animator")]
        string standAnimation;

        [SerializeField]
        [UnityAnimationState("animator")]
        string walkAnimation;

        [SerializeField]
        [UnityAnimationState("animator")]
        string talkAnimation;


        Renderer cachedRenderer;

        private void Awake()
        {
            // Needs a Renderer on the same GameObject; no RequireComponent enforces this, so
            // Enable, Disable, GetRenderer and GetBounds depend on one being present.
            cachedRenderer = gameObject.GetComponent<Renderer>();
        }

        public override void Enable()
        {
            cachedRenderer.enabled = true;
        }

        public override void Disable()
        {
            cachedRenderer.enabled = false;
        }

        protected override ActiveCharacterAnimation startAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter)
        {
            return null;
        }

        protected override void stopAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter)
        {
        }

        public override Renderer GetRenderer()
        {
            return cachedRenderer;
        }

        public override Bounds GetBounds()
        {
            // Returns the world-space axis-aligned bounds of the cached renderer.
            return cachedRenderer.bounds;
        }
    }
}
