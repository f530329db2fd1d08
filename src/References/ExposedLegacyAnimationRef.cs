/*
 * Serializable exposed reference to a legacy Animation component plus a clip name, used to play,
 * stop and query that clip.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class ExposedLegacyAnimationRef : CBExposedRef
    {
        [SerializeField]
        private ExposedReference<Animation> linkedAnimationComponent;

        /// <summary>
        /// Null until ResolveReferences runs. Play, Stop and IsPlaying all call through it, so
        /// resolve first.
        /// </summary>
        private Animation resolvedAnimationComponent = null;
        [SerializeField]
        private string animationName;

        public Animation LinkedAnimationComponent
        {
            get
            {
                return resolvedAnimationComponent;
            }
        }

        /// <summary>
        /// Each call addresses the clip by animationName on the resolved component.
        /// </summary>
        public void Play()
        {
            resolvedAnimationComponent.Play(animationName);
        }

        public void Stop()
        {
            resolvedAnimationComponent.Stop(animationName);
        }

        public bool IsPlaying()
        {
            return resolvedAnimationComponent.IsPlaying(animationName);
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedAnimationComponent = linkedAnimationComponent.Resolve(resolver);
        }
    }
}
