/*
 * Serializable data that maps a character's facing direction, emotion and stance to animation
 * data. Lookup dictionaries are built lazily from the serialized lists on the first query and are
 * never rebuilt, so list edits made after that query are ignored. When keys repeat, the first
 * entry in list order wins. CharacterAnimationCollection picks a CharacterAnimations set by
 * alignment. That set resolves wait, walk and talk animations by emotion identifier, falling back
 * to a default, and chooses random idle animations gated by per-entry timers and the cutscene
 * context. Stance transitions resolve an animation by alignment, and
 * CharacterAnimatorEventCollection merges timed events per animation identifier into a caller's
 * dictionary.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;
using UnityEngine.Events;

using ZalveTec.AI;
using ZalveTec.Larry;
using ZalveTec.Utils;
using System.Collections;

namespace ZalveTec.Larry
{
    #region animation events

    /// <summary>
    /// One timed event: Time is an offset in seconds into the animation, and Type and Object
    /// describe what happens when that offset is reached.
    /// </summary>
    [Serializable]
    public class CharacterAnimationEvent
    {
        [Space, Tooltip("in seconds")]
        public float Time = 0;
        [Space]
        public CharacterAnimationEventType Type;
        public UnityEngine.Object Object;

        [HideInInspector]
        public bool IsWalkSound;
    }

    [Serializable]
    public class CharacterAnimationEventReference
    {
        [HideInInspector]
        public String Name;
        public String Identifier;
    }

    [Serializable]
    public class CharacterAnimationEvents
    {
        public CharacterAnimator Animator;
        [CharacterAnimationReference("Animator")]
        public CharacterAnimationReference AnimationReference;
        public List<CharacterAnimationEvent> Events;
    }

    [Serializable]
    public class CharacterAnimationEventList : ReorderableList<CharacterAnimationEvents> { }
    #endregion

    #region stances
    [Serializable]
    public class CharacterStance
    {
        [UniqueIdentifier]
        public string Identifier;

        public string Name;

        public CharacterAnimationCollection AnimationCollection;
    }

    [Serializable]
    public class CharacterStanceTransition
    {
        /// <summary>
        /// Serialized only so the inspector can show a "Start -&gt; Target" label;
        /// CharacterStanceCollection's transition list uses "displayName" as its displayed
        /// property.
        /// </summary>
        [SerializeField, FormatDisplay("{0} -> {1}", "StartStance.Name", "TargetStance.Name")]
        private string displayName;

        /// <summary>
        /// The stance collection that the StartStance and TargetStance attributes refer to by the
        /// field name "collection".
        /// </summary>
        [SerializeField, CharacterStanceCollection]
        private CharacterStanceCollection collection;

        [CharacterStanceReference("collection")]
        public CharacterStanceReference StartStance;
        [CharacterStanceReference("collection")]
        public CharacterStanceReference TargetStance;

        [SerializeField, SetStringPropertyModifier("AnimationData.animationFilter", "Transition {0} {1}", "StartStance.Name", "TargetStance.Name"), ReorderableList(displayedPropertyName: "displayName")]
        private CharacterStanceTransitionAnimationList transitionAnimations;
     
        /// <summary>
        /// Not serialized, being private without SerializeField, and keyed by the alignment enum
        /// cast to int; it stays null until the first GetTransitionAnimation call.
        /// </summary>
        private Dictionary<int, CharacterAnimationData> transitionAnimationDict;

        /// <summary>
        /// On the first call this builds the cache from transitionAnimations and keeps only the
        /// first entry for each alignment. Example: entries [Left→A, Left→B, Right→C] give Left→A
        /// and Right→C, so B is never returned. When no entry exists for the alignment, it returns
        /// false and the out value is null.
        /// </summary>
        public bool GetTransitionAnimation(AgentAlignmentEnum alignement, out CharacterAnimationData transitionAnimation)
        {
            if (this.transitionAnimationDict == null)
            {
                this.transitionAnimationDict = new Dictionary<int, CharacterAnimationData>();
                foreach (var animation in this.transitionAnimations)
                {
                    if (!this.transitionAnimationDict.ContainsKey((int)animation.Alignment))
                    {
                        this.transitionAnimationDict.Add((int)animation.Alignment, animation.AnimationData);
                    }
                }
            }

            // Both the build and the lookup cast the alignment to int, which keeps the keys
            // consistent.
            return this.transitionAnimationDict.TryGetValue((int)alignement, out transitionAnimation);
        }

        [Serializable]
        public class CharacterStanceTransitionAnimation
        {
            [SerializeField, FormatDisplay("{0} [{1} -> {2}]", "Alignment", "AnimationData.Animator", "AnimationData.AnimationRef.Name")]
            private string displayName;

            public AgentAlignmentEnum Alignment;
            [Space]
            public CharacterAnimationData AnimationData;
        }

        [Serializable]
        public class CharacterStanceTransitionAnimationList : ReorderableList<CharacterStanceTransitionAnimation> { }
                
    }

    [Serializable]
    public class CharacterStanceTransitionList : ReorderableList<CharacterStanceTransition> { }
    #endregion

    #region animation collections
    public class CharacterAnimationCollection : MonoBehaviour
    {
        public String Name;

        /// <summary>
        /// The attribute is configured to copy this Name into "Animations.stanceName", which is the
        /// "{0}" in the animation filters on CharacterAnimations.
        /// </summary>
        [SetStringPropertyModifier("Animations.stanceName", "{0}", "Name"), ReorderableList(displayedPropertyName: "Alignment")]
        public CharacterDirectionAnimationsList AvailableDirections;

        private Dictionary<int, CharacterAnimations> directionAnimationDict;

        /// <summary>
        /// Builds the cache only while it is null, keeping the first entry per alignment.
        /// Directions added to AvailableDirections after the first lookup are never seen.
        /// </summary>
        private void createDirectionDict()
        {
            if (this.directionAnimationDict == null)
            {
                this.directionAnimationDict = new Dictionary<int, CharacterAnimations>();
                foreach (var direction in this.AvailableDirections)
                {
                    if (!this.directionAnimationDict.ContainsKey((int)direction.Alignment))
                    {
                        this.directionAnimationDict.Add((int)direction.Alignment, direction.Animations);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cache's Values, so only one set per alignment appears; with duplicate
        /// alignments, the entries after the first are left out.
        /// </summary>
        public IEnumerable<CharacterAnimations> GetAnimations()
        {
            this.createDirectionDict();
            return this.directionAnimationDict.Values;
        }
        
        /// <summary>
        /// Has no fallback: when the exact alignment has no entry, it returns false and the out
        /// value is null.
        /// </summary>
        public Boolean TryGetAnimations(AgentAlignmentEnum direction, out CharacterAnimations animations)
        {
            this.createDirectionDict();
            return this.directionAnimationDict.TryGetValue((int)direction, out animations);
        }

        [Serializable]
        public class CharacterDirectionAnimations
        {
            public AgentAlignmentEnum Alignment;
            public CharacterAnimations Animations;
        }

        [Serializable]
        public class CharacterDirectionAnimationsList : ReorderableList<CharacterDirectionAnimations> { }
    }

    [Serializable]
    public class CharacterAnimations
    {
        [Header("Wait Animations"), SerializeField, SetStringPropertyModifier("animationFilter", "Wait {0}", "stanceName"), ReorderableList(displayedPropertyName: "displayName")]
        private CharacterEmotionAnimationList emotionWaitAnimations = null;
        [SerializeField, SetStringPropertyModifier("animationFilter", "Wait Neutral {0}", "stanceName"), ExecutePropertyModifier]
        private CharacterAnimationData defaultWaitAnimationData = null;

        [Header("Walk Animations"), SerializeField, SetStringPropertyModifier("animationFilter", "Walk {0}", "stanceName"), ReorderableList(displayedPropertyName: "displayName")]
        private CharacterEmotionAnimationList emotionWalkAnimations = null;
        [SerializeField, SetStringPropertyModifier("animationFilter", "Walk Neutral {0}", "stanceName"), ExecutePropertyModifier]
        private CharacterAnimationData defaultWalkAnimationData = null;

        [Header("Talk Animations"), SerializeField, SetStringPropertyModifier("animationFilter", "Talk {0}", "stanceName"), ReorderableList(displayedPropertyName: "displayName")]
        private CharacterEmotionAnimationList emotionTalkAnimations = null;
        [SerializeField, SetStringPropertyModifier("animationFilter", "Talk Neutral {0}", "stanceName"), ExecutePropertyModifier]
        private CharacterAnimationData defaultTalkAnimation = null;

        [Header("Idle Animations"), SerializeField, ReorderableList(displayedPropertyName: "displayName")]
        public CharacterIdleAnimationList idleAnimations;

        /// <summary>
        /// Caches keyed by emotion Identifier. Each lookup, and each build from an entry, needs a
        /// non-null Identifier, because Dictionary throws ArgumentNullException on a null key.
        /// </summary>
        private Dictionary<string, CharacterAnimationData> waitAnimationDicts;
        private Dictionary<string, CharacterAnimationData> walkAnimationDicts;
        private Dictionary<string, CharacterAnimationData> talkAnimationDicts;
        
        private Dictionary<string, CharacterIdleAnimation> idleAnimationDicts;
        /// <summary>
        /// For each idle identifier, holds the Time.time when the entry was first seen or last
        /// became eligible in GetIdleAnimation.
        /// </summary>
        private Dictionary<string, float> idleAnimationTimer;

        /// <summary>
        /// Static and shared by every instance: a scratch list that GetIdleAnimation clears and
        /// refills on each call. Its contents are meaningful only within that call.
        /// </summary>
        private static List<string> idleAnimationIDs;

        /// <summary>
        /// Static and shared: GetActiveIdleAnimations hands out this same list, so the next call on
        /// any instance clears it. Callers must finish with the result before calling again.
        /// </summary>
        private static List<CharacterAnimationData> activeAnimationCache = new List<CharacterAnimationData>();


        /// <summary>
        /// Built once, keeping the first entry per emotion identifier; createTalkAnimationsDict and
        /// createWalkAnimationsDict follow the same pattern for their own lists.
        /// </summary>
        private void createWaitAnimationsDict()
        {
            if (this.waitAnimationDicts == null)
            {
                this.waitAnimationDicts = new Dictionary<string, CharacterAnimationData>();
                foreach (var animation in this.emotionWaitAnimations)
                {
                    if (!this.waitAnimationDicts.ContainsKey(animation.Emotion.Identifier))
                    {
                        this.waitAnimationDicts.Add(animation.Emotion.Identifier, animation.AnimationData);
                    }
                }
            }
        }

        private void createTalkAnimationsDict()
        {
            if (this.talkAnimationDicts == null)
            {
                this.talkAnimationDicts = new Dictionary<string, CharacterAnimationData>();
                foreach (var animation in this.emotionTalkAnimations)
                {
                    if (!this.talkAnimationDicts.ContainsKey(animation.Emotion.Identifier))
                    {
                        this.talkAnimationDicts.Add(animation.Emotion.Identifier, animation.AnimationData);
                    }
                }
            }
        }

        private void createWalkAnimationsDict()
        {
            if (this.walkAnimationDicts == null)
            {
                this.walkAnimationDicts = new Dictionary<string, CharacterAnimationData>();
                foreach (var animation in this.emotionWalkAnimations)
                {
                    if (!this.walkAnimationDicts.ContainsKey(animation.Emotion.Identifier))
                    {
                        this.walkAnimationDicts.Add(animation.Emotion.Identifier, animation.AnimationData);
                    }
                }
            }
        }

        /// <summary>
        /// The timer dictionary is created here and nowhere else, so ResetIdleAnimationTimings does
        /// nothing until GetIdleAnimation has run this method at least once.
        /// </summary>
        private void createIdleAnimationsDict()
        {
            if (this.idleAnimationTimer == null)
            {
                this.idleAnimationTimer = new Dictionary<string, float>();
            }

            if (this.idleAnimationDicts == null)
            {
                this.idleAnimationDicts = new Dictionary<string, CharacterIdleAnimation>();
                foreach (var animation in this.idleAnimations.InternalList)
                {
                    if (!this.idleAnimationDicts.ContainsKey(animation.Identifier))
                    {
                        this.idleAnimationDicts.Add(animation.Identifier, animation);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any emotion walk animation is running. Each emotion entry's
        /// Animator is used without a null check. The default walk animation is checked only when
        /// its Animator is assigned.
        /// </summary>
        private bool isWalkAnimationPlaying()
        {
            for (int i = this.emotionWalkAnimations.Count, j = 0; j < i; ++j)
            {
                var walkAnimation = this.emotionWalkAnimations[j];
                if (walkAnimation.AnimationData.Animator.IsAnimationRunning(walkAnimation.AnimationData.AnimationRef))
                {
                    return true;
                }
            }

            if(this.defaultWalkAnimationData.Animator != null)
                return this.defaultWalkAnimationData.Animator.IsAnimationRunning(this.defaultWalkAnimationData.AnimationRef);

            return false;
        }

        private bool isTalkAnimationPlaying()
        {
            for (int i = this.emotionTalkAnimations.Count, j = 0; j < i; ++j)
            {
                var talkAnimation = this.emotionTalkAnimations[j];
                if (talkAnimation.AnimationData.Animator.IsAnimationRunning(talkAnimation.AnimationData.AnimationRef))
                {
                    return true;
                }
            }

            if(this.defaultTalkAnimation.Animator != null)
                return this.defaultTalkAnimation.Animator.IsAnimationRunning(this.defaultTalkAnimation.AnimationRef);

            return false;
        }
        
        /// <summary>
        /// Only entries with PlayableInCutscenes false count. A running idle entry that is playable
        /// in cutscenes does not stop GetIdleAnimation from picking another idle.
        /// </summary>
        private bool isIdleAnimationPlaying()
        {
            for (int i = this.idleAnimations.Count, j = 0; j < i; ++j)
            {
                var idleAnimation = this.idleAnimations[j];

                if (!idleAnimation.PlayableInCutscenes && idleAnimation.AnimationData.Animator.IsAnimationRunning(idleAnimation.AnimationData.AnimationRef))
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Entries that are playable in cutscenes always pass. Any other entry needs the cutscene
        /// to be inactive and the in-game state to be active. Example: isCutsceneActive=false with
        /// isIngameStateActive=false gives false for such an entry.
        /// </summary>
        private bool isAnimationPlayable(CharacterAnimationContext context, CharacterIdleAnimation idleAnimation)
        {
            var idleAnimationContextIngameSatet = true;

            return idleAnimation.PlayableInCutscenes || (!context.isCutsceneActive && context.isIngameStateActive == idleAnimationContextIngameSatet);
        }

        /// <summary>
        /// Always returns true. An emotion identifier with no entry yields
        /// defaultWaitAnimationData, and GetWalkAnimation and GetTalkAnimation do the same with
        /// their own defaults.
        /// </summary>
        public Boolean GetWaitAnimation(CharacterEmotionReference emotionReference, out CharacterAnimationData animationData)
        {
            this.createWaitAnimationsDict();
            if (!this.waitAnimationDicts.TryGetValue(emotionReference.Identifier, out animationData))
            {
                animationData = this.defaultWaitAnimationData;   
            }

            return true;
        }

        public Boolean GetWalkAnimation(CharacterEmotionReference emotionReference, out CharacterAnimationData animationData)
        {
            this.createWalkAnimationsDict();
            if (!this.walkAnimationDicts.TryGetValue(emotionReference.Identifier, out animationData))
            {
                animationData = this.defaultWalkAnimationData;
            }

            return true;
        }

        public Boolean GetTalkAnimation(CharacterEmotionReference emotionReference, out CharacterAnimationData animationData)
        {
            this.createTalkAnimationsDict();
            if (!this.talkAnimationDicts.TryGetValue(emotionReference.Identifier, out animationData))
            {
                animationData = this.defaultTalkAnimation;
            }
            return true;
        }

        /// <summary>
        /// Returns false with null while a walk animation or a blocking idle is running. Otherwise
        /// it collects every playable entry whose timer has run for at least Frequency seconds,
        /// resets the timer of each one collected, and picks one of them uniformly. Example: an
        /// entry with Frequency 5 first seen at t=10 becomes due on the first call at t≥15. Because
        /// all due entries are reset even though only one plays, an entry that was due but not
        /// chosen waits a full Frequency again.
        /// </summary>
        public Boolean GetIdleAnimation(CharacterAnimationContext context, out CharacterAnimationData animationData)
        {
            if (!this.isWalkAnimationPlaying() && !this.isIdleAnimationPlaying())
            {
                this.createIdleAnimationsDict();

                if (idleAnimationIDs == null)
                    idleAnimationIDs = new List<string>(this.idleAnimationDicts.Count);

                idleAnimationIDs.Clear();
                foreach (var idleAnimation in idleAnimations.InternalList)
                {
                    if (isAnimationPlayable(context, idleAnimation))
                    {
                        float lastTime;
                        // On first sight the timer starts now, so deltaTime is 0 and the entry is
                        // not due yet, unless its Frequency is 0 or less.
                        if (!this.idleAnimationTimer.TryGetValue(idleAnimation.Identifier, out lastTime))
                        {
                            this.idleAnimationTimer[idleAnimation.Identifier] = lastTime = Time.time;
                        }

                        var deltaTime = Time.time - lastTime;

                        if (deltaTime >= idleAnimation.Frequency)
                        {
                            this.idleAnimationTimer[idleAnimation.Identifier] = Time.time;
                            idleAnimationIDs.Add(idleAnimation.Identifier);
                        }
                    }
                }

                var idleAnimationCount = idleAnimationIDs.Count;
                if (idleAnimationCount > 0)
                {
                    // The integer overload of Random.Range excludes the maximum, so the index
                    // falls in 0..count-1.
                    var index = UnityEngine.Random.Range(0, idleAnimationCount);

                    CharacterIdleAnimation animation;
                    // Resolves through the dictionary by identifier. If identifiers repeat, the
                    // dictionary holds only the first entry, so a later duplicate that becomes due
                    // plays the first entry's data.
                    if (this.idleAnimationDicts.TryGetValue(idleAnimationIDs[index], out animation))
                    {
                        animationData = animation.AnimationData;
                        return true;
                    }
                }
            }

            // Also reached when no entry is due or nothing is playable in this context.
            animationData = null;
            return false;
        }

        /// <summary>
        /// Collects every running idle entry, whatever its PlayableInCutscenes value, into the
        /// shared static list. Returns whether at least one is running.
        /// </summary>
        public Boolean GetActiveIdleAnimations(out List<CharacterAnimationData> animationDataList)
        {
            animationDataList = activeAnimationCache;
            animationDataList.Clear();

            for (int i = this.idleAnimations.Count, j = 0; j < i; ++j)
            {
                var idleAnimation = this.idleAnimations[j];

                if (idleAnimation.AnimationData.Animator.IsAnimationRunning(idleAnimation.AnimationData.AnimationRef))
                {
                    animationDataList.Add(idleAnimation.AnimationData);
                }
            }

            return animationDataList.Count > 0;
        }

        /// <summary>
        /// Restarts the timers of the entries that are not playable in cutscenes, so each waits its
        /// full Frequency from now. Entries playable in cutscenes keep their timers.
        /// </summary>
        public void ResetIdleAnimationTimings()
        {
            if (this.idleAnimationTimer != null)
            {
                var time = Time.time;
                for (int i = this.idleAnimations.Count, j = 0; j < i; ++j)
                {
                    if (!this.idleAnimations[j].PlayableInCutscenes)
                    {
                        this.idleAnimationTimer[idleAnimations[j].Identifier] = time;
                    }
                }
            }
        }


        [Serializable]
        public class CharacterEmotionAnimationList : ReorderableList<CharacterEmotionAnimation> { }

        [Serializable]
        public class CharacterIdleAnimationList : ReorderableList<CharacterIdleAnimation> { }
    }

    /// <summary>
    /// The flags that isAnimationPlayable reads when filtering idle entries.
    /// </summary>
    [Serializable]
    public class CharacterAnimationContext
    {
        public bool isCutsceneActive;
        public bool isIngameStateActive;
    }
    #endregion

    /// <summary>
    /// Lets the asset be created from Unity's Create menu under the given path.
    /// </summary>
    [CreateAssetMenu(fileName ="CharacterAnimationEventCollection", menuName ="Larry/Character Animation Event Collection")]
    public class CharacterAnimatorEventCollection : ScriptableObject
    {
        [Serializable]
        public class CharacterAnimatorEvents
        {
            public CharacterAnimator Animator;
            [CharacterAnimationReference("Animator")]
            public CharacterAnimationReference AnimationReference;
            [Space]
            [ReorderableList] public CharacterAnimationEventList Events;

            [Serializable]
            public class CharacterAnimationEventList : ReorderableList<CharacterAnimationEvent> { }
        }

        [Serializable]
        public class CharacterAnimatorEventsList : ReorderableList<CharacterAnimatorEvents> { }

        [SerializeField]
        [ReorderableList(displayedPropertyName: "AnimationReference.Name")]
        private CharacterAnimatorEventsList events;

        /// <summary>
        /// Passed by ref so that a null dictionary can be created and handed back to the caller.
        /// Adds each entry's events under its animation identifier and skips identifiers already
        /// present, including keys from earlier calls. When several collections are merged in turn,
        /// the first one wins. Each value is a ReadOnlyCollection wrapper over the entry's list,
        /// not a copy.
        /// </summary>
        public void GetDictionary(ref Dictionary<String, ReadOnlyCollection<CharacterAnimationEvent>> dict)
        {
            if (dict == null)
                dict = new Dictionary<string, ReadOnlyCollection<CharacterAnimationEvent>>();

            foreach (var e in this.events)
            {
                if(!dict.ContainsKey(e.AnimationReference.Identifier))
                {
                    dict.Add(e.AnimationReference.Identifier, new ReadOnlyCollection<CharacterAnimationEvent>(e.Events));
                }
            }
        }
    }
}
