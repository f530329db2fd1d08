/*
 * Holds an outfit's emotions, special animations and stance data, and serves the animation
 * collection of the active stance. Awake indexes the special animations by identifier and applies
 * the default stance. After that, SetStance switches the active collection, GetStanceTransition
 * looks up transitions from the active stance, and LateUpdate keeps the outfit upright every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ZalveTec.Utils;
using ZalveTec.Actions;
using ZalveTec.Systems;

using ZalveTec.AI;

namespace ZalveTec.Larry
{   
    public class CharacterOutfit : MonoBehaviour
    {
        #region Inner types

        [System.Serializable]
        public class CharacterAnimationDataList : ReorderableList<CharacterAnimationData>
        {
        }

        [System.Serializable]
        public class CharacterEmotions : ReorderableList<CharacterEmotion>
        {
        }

        #endregion


        #region Private properties

        //  EMOTIONS

        [Header("Emotions")]

        [SerializeField]
        [ReorderableList(true, "Name")]
        private CharacterEmotions emotions;



        //  ANIMATIONS

        [Header("Animations")]

        [SerializeField]
        [ReorderableList(true, "AnimationRef.Name")]
        private CharacterAnimationDataList exposedAnimations;


        [Header("References")]

        [SerializeField]
        private CharacterStanceCollection stanceCollection;


        [SerializeField]
        [CharacterStanceReference("stanceCollection")]
        private CharacterStanceReference defaultStanceReference;


        [Header("RunTime Data")]

        [SerializeField]
        [ReadOnly]
        private CharacterAnimationCollection activeAnimationCollection;

        [SerializeField]
        [ReadOnly]
        private CharacterStanceReference activeStanceReference;


        private Transform cachedTransform;

        private List<CharacterAnimator> cachedAnimatorList;

        /// <summary>
        /// Filled once in Awake, so entries added to exposedAnimations later are not in it.
        /// </summary>
        private Dictionary<string, CharacterAnimationData> specialAnimationDict;

        #endregion

        #region Unity methods

        private void Awake()
        {
            cachedTransform = gameObject.GetComponent<Transform>();

            specialAnimationDict = new Dictionary<string, CharacterAnimationData>();

            // The first entry for each identifier wins, and later duplicates are skipped.
            foreach (CharacterAnimationData animationData in exposedAnimations.InternalList)
            {
                if (!specialAnimationDict.ContainsKey(animationData.AnimationRef.Identifier))
                    specialAnimationDict.Add(animationData.AnimationRef.Identifier, animationData);
            }

            // Sets the initial active collection. If the default stance has no collection,
            // activeAnimationCollection keeps its serialized value.
            SetStance(defaultStanceReference);           
        }

        /// <summary>
        /// Runs after Update and animation and resets any tilt, so the outfit's up axis matches
        /// world up every frame.
        /// </summary>
        private void LateUpdate()
        {
            cachedTransform.up = Vector3.up;
        }


        #endregion

        #region Outfit methods

        /// <summary>
        /// Collected on the first call, including inactive children, then cached. Animators added
        /// later are not picked up.
        /// </summary>
        public IEnumerable<CharacterAnimator> GetAnimators()
        {
            if (cachedAnimatorList == null)
            {
                cachedAnimatorList = new List<CharacterAnimator>();
                gameObject.GetComponentsInChildren<CharacterAnimator>(true, cachedAnimatorList);
            }

            return cachedAnimatorList;
        }

        public IEnumerable<CharacterAnimations> GetAnimations()
        {
            return activeAnimationCollection.GetAnimations(); 
        }

        public bool GetAnimations(AgentAlignmentEnum alignment, out CharacterAnimations animations)
        {
            return activeAnimationCollection.TryGetAnimations(alignment, out animations);
        }

        public bool GetSpecialAnimation(CharacterAnimationReference animation, out CharacterAnimationData specialAnimationRef)
        {
            specialAnimationRef = null;
            return specialAnimationDict.TryGetValue(animation.Identifier, out specialAnimationRef);
        }


        /// <summary>
        /// Looks up the transition from the currently active stance to the target. Returns false
        /// when no stance collection is set or no such transition exists.
        /// </summary>
        public bool GetStanceTransition(CharacterStanceReference targetStanceReference, out CharacterStanceTransition transition)
        {
            transition = null;
            return (stanceCollection != null && stanceCollection.TryGetTransition(activeStanceReference, targetStanceReference, out transition));            
        }

        /// <summary>
        /// A stance without an animation collection is ignored and the previous stance stays
        /// active. The Identifier is copied into the stored reference instead of storing the
        /// argument.
        /// </summary>
        public void SetStance(CharacterStanceReference stanceReference)
        {
            CharacterAnimationCollection animationCollection;

            if (stanceCollection != null && stanceCollection.TryGetAnimationCollection(stanceReference, out animationCollection))
            {
                activeStanceReference.Identifier = stanceReference.Identifier;
                activeAnimationCollection = animationCollection;
            }
        }


        /// <summary>
        /// Returns true at the first exposed animation whose animator reports it running, skipping
        /// entries that have no data or no animator.
        /// </summary>
        public bool IsSpecialAnimationRunning()
        {
            for(int i = 0; i < exposedAnimations.InternalList.Count; i++)
            {
                CharacterAnimationData currentEntry = exposedAnimations.InternalList[i];
                if( currentEntry != null && currentEntry.Animator != null && currentEntry.Animator.IsAnimationRunning(currentEntry.AnimationRef))
                {
                    return true;
                }

            }

            return false;
        }

        #endregion
    }

}
