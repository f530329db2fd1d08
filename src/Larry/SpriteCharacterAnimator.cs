/*
 * Plays sprite-sheet character animations on the SpriteRenderer of the same GameObject. Awake
 * builds lookup tables from the serialized animation list and event collection, so it must run
 * before any start or stop call. startAnimation finds a sheet by identifier, applies mirroring,
 * wraps it in an active animation and pushes it onto a history; stopAnimation takes it off again.
 * Each LateUpdate advances only the most recent still-active animation in that history, then
 * checks events for every entry in the inherited activeAnimations dictionary that has events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteCharacterAnimator : CharacterAnimator
    {
        [Header("Animations")]
        [SerializeField]
        [ReorderableList(false)]
        SpriteCharacterAnimationList animations;

        [Header("Events")]
        [SerializeField]
        [ReorderableList(true, "AnimationReference.Name")]
        CharacterAnimatorEventCollection eventCollection;

        /// <summary>
        /// Keyed by each animation's Identifier and filled in Awake; when identifiers repeat, the
        /// first entry in the list wins.
        /// </summary>
        Dictionary<string, SpriteCharacterAnimation> animationDict;
        /// <summary>
        /// Filled from eventCollection in Awake; stays empty when no collection is assigned, so
        /// LateUpdate then finds no events to check.
        /// </summary>
        Dictionary<string, ReadOnlyCollection<CharacterAnimationEvent>> eventsDict;

        [System.Serializable]
        private class SpriteCharacterAnimation : CharacterAnimation
        {
            public SpriteCharacterAnimationSheet AnimationSheet;
        }

        [System.Serializable]
        private class SpriteCharacterAnimationList : ReorderableList<SpriteCharacterAnimation>
        {
        }

        /// <summary>
        /// Tracks started sheets in two structures: a list of live sheets and a stack of start
        /// order. A stopped sheet is popped at once only if it is on top; stale entries below the
        /// top are discarded lazily by GetMostRecent.
        /// </summary>
        [System.Serializable]
        public class SpriteActiveCharacterAnimationHistory
        {
            [SerializeField]
            List<SpriteActiveCharacterAnimation> activeSheets;

            Stack<SpriteActiveCharacterAnimation> history;

            public SpriteActiveCharacterAnimationHistory()
            {
                activeSheets = new List<SpriteActiveCharacterAnimation>();
                history = new Stack<SpriteActiveCharacterAnimation>();
            }

            public void Add(SpriteActiveCharacterAnimation sheet)
            {
                if (!activeSheets.Contains(sheet))
                {
                    activeSheets.Add(sheet);
                }

                // Pushing is skipped only when the sheet is already on top, so adding A, A gives a
                // stack of [A], while adding A, B, A gives [A, B, A].
                if (history.Count == 0 || history.Peek() != sheet)
                {
                    history.Push(sheet);
                }
            }

            public void Remove(SpriteActiveCharacterAnimation sheet)
            {
                if (activeSheets.Contains(sheet))
                {
                    activeSheets.Remove(sheet);
                }

                // With a stack of [A, B, C], removing B drops it from activeSheets but leaves it
                // in the stack until GetMostRecent pops past it.
                if (history.Count > 0 && history.Peek() == sheet)
                {
                    history.Pop();
                }
            }

            public SpriteActiveCharacterAnimation GetMostRecent()
            {
                SpriteActiveCharacterAnimation result = null;

                if (history.Count > 0)
                {
                    result = history.Peek();

                    // Pops stale tops until a live sheet or an empty stack is reached. Example:
                    // stack [A, B, C] with only A still active pops C, then B, and returns A; with
                    // none active it returns null.
                    while (result != null && !activeSheets.Contains(result))
                    {
                        result = null;
                        history.Pop();

                        if (history.Count > 0)
                        {
                            result = history.Peek();
                        }
                    }
                }

                return result;
            }
        }

        [SerializeField]
        [ReadOnly]
        SpriteActiveCharacterAnimationHistory sheetHistory;

        SpriteRenderer cachedSpriteRenderer;

        private void Awake()
        {
            sheetHistory = new SpriteActiveCharacterAnimationHistory();

            animationDict = new Dictionary<string, SpriteCharacterAnimation>();

            foreach (SpriteCharacterAnimation anim in animations)
            {
                // Duplicate identifiers are skipped instead of letting Dictionary.Add throw.
                if (!animationDict.ContainsKey(anim.Identifier))
                {
                    animationDict.Add(anim.Identifier, anim);
                }
            }

            eventsDict = new Dictionary<string, ReadOnlyCollection<CharacterAnimationEvent>>();

            if (eventCollection != null)
            {
                eventCollection.GetDictionary(ref eventsDict);
            }

            cachedSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        }

        private void LateUpdate()
        {
            // Creates the inherited dictionary when it is still null so the event loop below
            // cannot throw on it.
            if (activeAnimations == null)
            {
                activeAnimations = new Dictionary<string, ActiveCharacterAnimation>();
            }

            //animate the frame history's head
            SpriteActiveCharacterAnimation mostRecentAnim = sheetHistory.GetMostRecent();
            if (mostRecentAnim != null)
            {
                // Only the head of the history advances; older active sheets are not updated, so
                // the most recently started animation is the one drawn.
                mostRecentAnim.Update(Time.deltaTime);
            }

            // Events are checked for every active animation, not only the one being drawn, using
            // the keys under which animations are stored.
            foreach (KeyValuePair<string, ActiveCharacterAnimation> animationPair in activeAnimations)
            {
                ReadOnlyCollection<CharacterAnimationEvent> eventCollection = null;
                if (eventsDict.TryGetValue(animationPair.Key, out eventCollection))
                {
                    animationPair.Value.CheckEvents(eventCollection);
                }
            }
        }

        public override void Enable()
        {
            cachedSpriteRenderer.enabled = true;
        }

        public override void Disable()
        {
            cachedSpriteRenderer.enabled = false;
        }

        protected override ActiveCharacterAnimation startAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter)
        {
            SpriteCharacterAnimation spriteAnimation = null;

            // An unknown identifier returns null and leaves the renderer untouched.
            if (animationDict.TryGetValue(animationRef.Identifier, out spriteAnimation))
            {
                // Mirroring is set on the one shared renderer, so it applies to whichever sheet
                // draws next, including older ones once they become the head again.
                cachedSpriteRenderer.flipX = parameter.MirrorX;
                cachedSpriteRenderer.flipY = parameter.MirrorY;

                SpriteActiveCharacterAnimation animation = new SpriteActiveCharacterAnimation(
                    cachedSpriteRenderer,
                    animationRef,
                    spriteAnimation.AnimationSheet);

                sheetHistory.Add(animation);

                return animation;
            }

            return null;
        }

        protected override void stopAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter)
        {
            ActiveCharacterAnimation animation;

            if (IsAnimationRunning(animationRef, out animation))
            {
                // The cast yields null for a non-sprite animation; Remove then finds nothing to
                // drop, since null is neither listed nor on top.
                sheetHistory.Remove(animation as SpriteActiveCharacterAnimation);
            }
        }

        /// <summary>
        /// Uses the renderer's world-space bounds, which follow the current sprite and its flip
        /// settings.
        /// </summary>
        public override Bounds GetBounds()
        {
            return cachedSpriteRenderer.bounds;
        }

        public override Renderer GetRenderer()
        {
            return cachedSpriteRenderer;
        }
    }
}
