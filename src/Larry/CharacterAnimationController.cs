/*
 * Drives a character's visible outfit and its animations. It reacts to events from the character
 * component (alignment, outfit, emotion, walking, voice-over) and from the action and global state
 * systems (cutscene, game state). Outfit prefabs are instantiated lazily and cached by entry key.
 * Each state change re-selects the wait, talk and walk animations for the best available facing,
 * then aborts running idles and resets their timers. LateUpdate picks up transform rotation and
 * starts idles. Special and stance-transition animations are started and stopped from outside, and
 * start, stop, abort and sound events are re-raised to listeners.
 */
using ZalveTec.Actions;
using ZalveTec.AI;
using ZalveTec.Databases;
using ZalveTec.Extensions;
using ZalveTec.GlobalState;
using ZalveTec.Systems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Unity adds a CharacterComponent and a CharacterController to the same GameObject when this
    /// component is added; Awake reads the CharacterComponent with GetComponent and uses it without
    /// a null check.
    /// </summary>
    [RequireComponent(typeof(CharacterComponent))]
    [RequireComponent(typeof(CharacterController))]
    public class CharacterAnimationController : MonoBehaviour, CBComponent<ActionSystem>, CBComponent<GlobalStateSystem>
    {
        // Typedef's
        public delegate void CharacterAnimationDelegate(CharacterAnimationReference animationReference);
        /// <summary>
        /// Signature of SoundEventOccured, which forwards an event raised by a running animation
        /// together with the reference of that animation.
        /// </summary>
        public delegate void CharacterEventDelegate(CharacterAnimationReference animationReference, CharacterAnimationEvent animationEvent);
        /// <summary>
        /// These static switches apply to every instance. LipSyncActive is read only when a new
        /// talk animation is switched in, so changing it does not affect a lip-sync coroutine that
        /// is already running. IdlesActive is checked once per LateUpdate.
        /// </summary>
        public static bool LipSyncActive = true;
        public static bool IdlesActive = true;

        // Constants
        private static readonly float LIPSYNC_MOUTH_CLOSED_VOLUME = 0.005f;
        /// <summary>
        /// Returned by GetAnimatorBounds when no animator is active: a zero-size box centred at the
        /// origin.
        /// </summary>
        private static readonly Bounds emptyBounds = new Bounds();

        // Events
        public event CharacterAnimationDelegate CharacterAnimationStartedEvent;
        public event CharacterAnimationDelegate CharacterAnimationStoppedEvent;
        public event CharacterAnimationDelegate CharacterAnimationAbortedEvent;
        /// <summary>
        /// Raised only for animation events of type Sound; onAnimationEventOccuredEvent ignores
        /// every other event type.
        /// </summary>
        public event CharacterEventDelegate SoundEventOccured;

        /// <summary>
        /// Parent transform under which getOutfit instantiates each outfit prefab.
        /// </summary>
        [Header("References")]
        [SerializeField]
        private Transform outfitParent;

        /// <summary>
        /// Game state whose KeyId counts as "ingame" in onGameStateChangedEvent; any other state
        /// clears context.isIngameStateActive.
        /// </summary>
        [Header("Config")]
        [SerializeField]
        [CBDatabaseRefType(typeof(GameStateDatabase))]
        private CBDatabaseRef ingameStateRef;

        /// <summary>
        /// Flags passed to GetIdleAnimation when choosing idles. The two state handlers keep them
        /// current, and each change aborts idles and resets their timers.
        /// </summary>
        [Header("RunTime Data")]
        [SerializeField]
        [ReadOnly]
        private CharacterAnimationContext context;

        [SerializeField]
        [ReadOnly]
        private bool isTalking;

        [SerializeField]
        [ReadOnly]
        private bool isWalking;

        /// <summary>
        /// Owned instance whose Identifier is overwritten by onEmotionChangedEvent; the wait, talk
        /// and walk lookups all read it.
        /// </summary>
        private CharacterEmotionReference emotionReference = new CharacterEmotionReference();

        /// <summary>
        /// The single outfit whose GameObject is active. setActiveOutfit deactivates the previous
        /// one before switching.
        /// </summary>
        private CharacterOutfit activeOutfit;
        private CharacterAnimator activeAnimator;

        private CharacterOutfitDatabaseEntry outfitEntry;
        /// <summary>
        /// Instantiated outfits keyed by EntryKey.KeyID, so each entry is created at most once
        /// until destroyOutfit removes it.
        /// </summary>
        private Dictionary<string, CharacterOutfit> outfitInstances;

        /// <summary>
        /// Last transform.right seen. LateUpdate compares against it to detect rotation, and the
        /// alignment-based lookups read it through GetAlignment.
        /// </summary>
        private Vector3 cachedDirection = Vector3.zero;
        private Transform cachedTransform;
        private CharacterComponent cachedCharacterComponent;
        /// <summary>
        /// Alignments in the order to try when looking up animation sets. GetPrioritisedAlignments
        /// fills it from cachedDirection. While it is null, the first animation update derives the
        /// direction from the character's alignment.
        /// </summary>
        private Queue<AgentAlignmentEnum> cachedPrioritisedAlignments;

        /// <summary>
        /// Currently playing standard animations. They are null when none is running; talk and walk
        /// are also null whenever the character is not talking or walking.
        /// </summary>
        private CharacterAnimationData activeWaitAnimation;
        private CharacterAnimationData activeWalkAnimation;
        private CharacterAnimationData activeTalkAnimation;

        /// <summary>
        /// Bounds smoothed towards the active animator's bounds by LateUpdate, starting from a
        /// zero-size box at the origin.
        /// </summary>
        private Bounds animatorBounds = new Bounds();

        /// <summary>
        /// defaultParameter leaves mix duration to the animator. skipParameter forces a 0.01 mix
        /// and is used for immediate stops and idle aborts.
        /// </summary>
        private static CharacterAnimationParameter defaultParameter = new CharacterAnimationParameter { OverrideMixDuration = false, MixDuration = 0.01f };
        private static CharacterAnimationParameter skipParameter = new CharacterAnimationParameter { OverrideMixDuration = true, MixDuration = 0.01f };
        /// <summary>
        /// Static, so all controllers share one ActionSystem and one GlobalStateSystem; the first
        /// Awake that finds them null fetches them from SystemManager.
        /// </summary>
        private static ActionSystem actionSystem;
        private static GlobalStateSystem globalStateSystem;
        private static List<AgentAlignmentEnum> secondaryAlignment = new List<AgentAlignmentEnum> { AgentAlignmentEnum.Left, AgentAlignmentEnum.Right, AgentAlignmentEnum.Front };

        // PUBLIC API ////////////////////
        // METHODS  //////////////////////
        private void setActiveOutfit(CharacterOutfit outfit)
        {
            // A null outfit is ignored, and re-selecting the active outfit does nothing, so
            // repeated calls are cheap.
            if (outfit != null)
            {
                if (activeOutfit != outfit)
                {
                    if (activeOutfit != null)
                    {
                        // deactivate last outfit
                        activeOutfit.gameObject.SetActive(false);
                    }

                    activeOutfit = outfit;
                    activeOutfit.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Same pattern as setActiveOutfit for animators: the previous one is disabled, so at most
        /// one animator set by this method is enabled at a time.
        /// </summary>
        private void setActiveAnimator(CharacterAnimator animator)
        {
            if (animator != null && activeAnimator != animator)
            {
                if (activeAnimator != null)
                {
                    activeAnimator.Disable();
                }

                activeAnimator = animator;
                activeAnimator.Enable();
            }
        }

        public void RegisterSystem(ActionSystem System)
        {
            actionSystem = System;
        }

        public void RegisterSystem(GlobalStateSystem System)
        {
            globalStateSystem = System;
        }

        /// <summary>
        /// Systems must be resolved here before OnEnable subscribes to their events. Unity calls
        /// Awake first, and OnEnable would dereference null otherwise.
        /// </summary>
        private void Awake()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            if (globalStateSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            cachedTransform = gameObject.GetComponent<Transform>();
            cachedCharacterComponent = gameObject.GetComponent<CharacterComponent>();

            outfitInstances = new Dictionary<string, CharacterOutfit>();
        }

        /// <summary>
        /// The context flags start false. These calls read the current cutscene and game state
        /// once, so an object created mid-cutscene or outside the ingame state starts with correct
        /// idle context.
        /// </summary>
        private void Start()
        {
            onCutsceneStateChangedEvent();
            onGameStateChangedEvent(globalStateSystem.GetGameState());
        }

        /// <summary>
        /// Every handler here calls updateStandardAnimations and resetIdleAnimations when its value
        /// actually changes.
        /// </summary>
        private void OnEnable()
        {
            actionSystem.CutsceneStartedEvent += onCutsceneStateChangedEvent;
            actionSystem.CutsceneEndedEvent += onCutsceneStateChangedEvent;

            globalStateSystem.GameStateChangedEvent += onGameStateChangedEvent;

            cachedCharacterComponent.AlignmentChangedEvent += onAlignmentChangedEvent;
            cachedCharacterComponent.OutfitChangedEvent += onOutfitChangedEvent;
            cachedCharacterComponent.EmotionChangedEvent += onEmotionChangedEvent;
            cachedCharacterComponent.MovementStateChangedEvent += onMovementStateChangedEvent;
            cachedCharacterComponent.VoiceOverStateChangedEvent += onTalkingStateChangedEvent;
        }

        /// <summary>
        /// The handlers subscribed in OnEnable are removed here.
        /// </summary>
        private void OnDisable()
        {
            actionSystem.CutsceneStartedEvent -= onCutsceneStateChangedEvent;
            actionSystem.CutsceneEndedEvent -= onCutsceneStateChangedEvent;

            globalStateSystem.GameStateChangedEvent -= onGameStateChangedEvent;

            cachedCharacterComponent.AlignmentChangedEvent -= onAlignmentChangedEvent;
            cachedCharacterComponent.OutfitChangedEvent -= onOutfitChangedEvent;
            cachedCharacterComponent.EmotionChangedEvent -= onEmotionChangedEvent;
            cachedCharacterComponent.MovementStateChangedEvent -= onMovementStateChangedEvent;
            cachedCharacterComponent.VoiceOverStateChangedEvent -= onTalkingStateChangedEvent;
        }

        /// <summary>
        /// Removing a handler that is not subscribed is a no-op for C# events, so repeating
        /// OnDisable's unsubscriptions here is harmless.
        /// </summary>
        private void OnDestroy()
        {
            actionSystem.CutsceneStartedEvent -= onCutsceneStateChangedEvent;
            actionSystem.CutsceneEndedEvent -= onCutsceneStateChangedEvent;

            globalStateSystem.GameStateChangedEvent -= onGameStateChangedEvent;

            cachedCharacterComponent.AlignmentChangedEvent -= onAlignmentChangedEvent;
            cachedCharacterComponent.OutfitChangedEvent -= onOutfitChangedEvent;
            cachedCharacterComponent.MovementStateChangedEvent -= onMovementStateChangedEvent;
            cachedCharacterComponent.VoiceOverStateChangedEvent -= onTalkingStateChangedEvent;
        }

        private void LateUpdate()
        {
            if(activeAnimator != null)
            {
                // Each frame moves min and max 10% of the remaining distance; e.g. a min.x of 0
                // with target 10 becomes 1, then 1.9, then 2.71.
                var bounds = activeAnimator.GetBounds();
                animatorBounds.SetMinMax(
                    Vector3.Lerp(animatorBounds.min, bounds.min, 0.1f),
                    Vector3.Lerp(animatorBounds.max, bounds.max, 0.1f)
                    );
            }

            // Get right animations and play
            if (cachedTransform.right != cachedDirection)
            {
                // Direction changes from rotation, not from alignment events, are handled here.
                // The alignment handlers set cachedDirection to the same value they write to
                // transform.right, so they do not trigger this branch again.
                cachedDirection = cachedTransform.right;
                cachedDirection.GetPrioritisedAlignments(ref cachedPrioritisedAlignments);

                updateStandardAnimations(defaultParameter, defaultParameter, defaultParameter);
            }

            // Runs every frame; whether a new idle actually starts depends on GetIdleAnimation and
            // on no special animation running.
            if (IdlesActive)
            {
                updateIdleAnimations();
            }
        }

        /// <summary>
        ///     Animates this instance.
        /// </summary>
        public void StartSpecialAnimation(CharacterOutfitDatabaseEntry outfitEntry, CharacterAnimationReference animation)
        {
            // getOutfit may instantiate and cache the outfit here, with all its animators disabled
            // until an animation starts on one of them.
            var outfit = getOutfit(outfitEntry);

            if (outfit != null)
            {
                setActiveOutfit(outfit);

                CharacterAnimationData animationData;
                // Short-circuit: startAnimation runs only when the outfit defines this special
                // animation. Idles are reset only when the start succeeded.
                if (outfit.GetSpecialAnimation(animation, out animationData) && startAnimation(animationData, defaultParameter))
                {
                    throwAnimationStartedEvent(animationData);
                    resetIdleAnimations();
                }
            }
        }

        /// <summary>
        ///     Stops the animation direct.
        /// </summary>
        public void StopSpecialAnimation(CharacterOutfitDatabaseEntry outfitEntry, CharacterAnimationReference animation)
        {
            var outfit = getOutfit(outfitEntry);

            if (outfit != null)
            {
                setActiveOutfit(outfit);

                CharacterAnimationData animationData;
                // Normal mix duration, and raises Stopped; the immediate variant below uses
                // skipParameter and raises Aborted instead.
                if (outfit.GetSpecialAnimation(animation, out animationData) && stopAnimation(animationData, defaultParameter))
                {
                    throwAnimationStoppedEvent(animationData);
                    resetIdleAnimations();
                }
            }
        }

        /// <summary>
        ///     Stops the animation direct.
        /// </summary>
        public void StopSpecialAnimationImmediate(CharacterOutfitDatabaseEntry outfitEntry, CharacterAnimationReference animation)
        {
            var outfit = getOutfit(outfitEntry);

            if (outfit != null)
            {
                setActiveOutfit(outfit);

                CharacterAnimationData animationData;
                if (outfit.GetSpecialAnimation(animation, out animationData) && stopAnimation(animationData, skipParameter))
                {
                    throwAnimationAbortedEvent(animationData);
                    resetIdleAnimations();
                }
            }
        }

        /// <summary>
        ///     Determines whether this instance is playing the specified animation.
        /// </summary>
        /// <param name="animation">The animation.</param>
        /// <returns>
        ///   <c>true</c> if this instance is playing the specified animation; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSpecialAnimationPlaying(CharacterOutfitDatabaseEntry outfitEntry, CharacterAnimationReference animation)
        {
            // Comparing with result (true) leaves the value unchanged. The answer is true only if
            // the outfit has this special animation and it is running and not completed. Unlike
            // the start and stop methods, this does not change the active outfit.
            bool result = true;
            var outfit = getOutfit(outfitEntry);

            if (outfit != null)
            {
                CharacterAnimationData animationData;
                return outfit.GetSpecialAnimation(animation, out animationData) && isAnimationPlaying(animationData) == result;
            }

            return false;
        }

        public void StartStanceTransition(CharacterOutfitDatabaseEntry outfitEntry, CharacterStanceReference stanceReference)
        {
            var outfit = getOutfit(outfitEntry);

            if (outfit != null)
            {
                setActiveOutfit(outfit);

                CharacterStanceTransition transition;
                CharacterAnimationData animationData;
                // The transition clip is looked up for the single alignment of cachedDirection,
                // not through the prioritised fallback list used for standard animations.
                if (outfit.GetStanceTransition(stanceReference, out transition) &&
                    transition.GetTransitionAnimation(cachedDirection.GetAlignment(), out animationData) &&
                    startAnimation(animationData, defaultParameter))
                {
                    throwAnimationStartedEvent(animationData);
                    resetIdleAnimations();
                }
            }
        }

        public void StopStanceTransition(CharacterOutfitDatabaseEntry outfitEntry, CharacterStanceReference stanceReference)
        {
            var outfit = getOutfit(outfitEntry);

            if (outfit != null)
            {
                setActiveOutfit(outfit);

                CharacterStanceTransition transition;
                CharacterAnimationData animationData;
                if (outfit.GetStanceTransition(stanceReference, out transition) &&
                    transition.GetTransitionAnimation(cachedDirection.GetAlignment(), out animationData) &&
                    stopAnimation(animationData, defaultParameter))
                {
                    throwAnimationStoppedEvent(animationData);
                    resetIdleAnimations();
                }

                // The stance is applied even when stopping the transition failed, and the standard
                // animations are then re-picked so the new stance's wait, talk and walk clips take
                // effect. activeOutfit equals outfit here because setActiveOutfit accepted a
                // non-null outfit.
                activeOutfit.SetStance(stanceReference);
                updateStandardAnimations(defaultParameter, defaultParameter, defaultParameter);
            }
        }

        public void StopStanceTransitionImmediate(CharacterOutfitDatabaseEntry outfitEntry, CharacterStanceReference stanceReference)
        {
            var outfit = getOutfit(outfitEntry);

            if (outfit != null)
            {
                setActiveOutfit(outfit);

                CharacterStanceTransition transition;
                CharacterAnimationData animationData;
                if (outfit.GetStanceTransition(stanceReference, out transition) &&
                    transition.GetTransitionAnimation(cachedDirection.GetAlignment(), out animationData) &&
                    stopAnimation(animationData, skipParameter))
                {
                    throwAnimationAbortedEvent(animationData);
                    resetIdleAnimations();
                }

                activeOutfit.SetStance(stanceReference);
                // skipParameter is used for all three standard slots, so the switch to the new
                // stance's animations uses a forced 0.01 mix.
                updateStandardAnimations(skipParameter, skipParameter, skipParameter);
            }
        }

        public bool IsStanceTransitionPlaying(CharacterOutfitDatabaseEntry outfitEntry, CharacterStanceReference stanceReference)
        {
            var outfit = getOutfit(outfitEntry);

            CharacterStanceTransition transition = null;
            CharacterAnimationData animationData = null;

            // Read-only query: the outfit may still be instantiated by getOutfit, but it is not
            // activated.
            if (outfit != null && outfit.GetStanceTransition(stanceReference, out transition) &&
                transition.GetTransitionAnimation(cachedDirection.GetAlignment(), out animationData) &&
                isAnimationPlaying(animationData))
            {
                return true;
            }

            return false;
        }

        private void updateStandardAnimations(CharacterAnimationParameter waitParameter, CharacterAnimationParameter talkParameter, CharacterAnimationParameter walkParameter)
        {
            // Lazy initialisation. The direction comes from the character's alignment and is also
            // written to transform.right, so LateUpdate sees no change afterwards.
            if (cachedPrioritisedAlignments == null)
            {
                var currAlignment = cachedCharacterComponent.GetAlignment();
                cachedDirection = cachedTransform.right = currAlignment.GetDirection();

                cachedDirection.GetPrioritisedAlignments(ref cachedPrioritisedAlignments);
            }

            // Uses the stored outfitEntry. With no outfit entry, or a prefab that yields none,
            // nothing is switched and the current animations keep running.
            var outfit = getOutfit(outfitEntry);
            if (outfit != null)
            {
                setActiveOutfit(outfit);

                // Only the first alignment that has an animation set is used. The method returns
                // after handling it, so lower-priority alignments serve only as fallbacks when
                // higher ones have no set.
                foreach (AgentAlignmentEnum alignment in cachedPrioritisedAlignments)
                {
                    CharacterAnimations animations = null;
                    CharacterAnimationData animationData = null;

                    if (outfit.GetAnimations(alignment, out animations))
                    {
                        // If the wait lookup fails, activeWaitAnimation stays as it was. The talk
                        // and walk lookups succeed with null when not talking or walking, which
                        // makes switchAnimation stop the current clip and clear the slot.
                        if (getWaitAnimation(animations, out animationData) && switchAnimation(activeWaitAnimation, animationData, waitParameter))
                        {
                            activeWaitAnimation = animationData;
                        }

                        if (getTalkAnimation(animations, out animationData) && switchAnimation(activeTalkAnimation, animationData, talkParameter))
                        {
                            activeTalkAnimation = animationData;

                            if (LipSyncActive)
                            {
                                // A coroutine is started on every talk switch, including a switch
                                // to null; handleTalkingAnimation returns at once when its
                                // argument is null or not running.
                                StartCoroutine(handleTalkingAnimation(activeTalkAnimation));
                            }
                        }

                        if (getWalkAnimation(animations, out animationData) && switchAnimation(activeWalkAnimation, animationData, walkParameter))
                        {
                            activeWalkAnimation = animationData;
                        }

                        return;
                    }
                }
            }
        }

        private bool getWaitAnimation(CharacterAnimations animations, out CharacterAnimationData animationData)
        {
            return animations.GetWaitAnimation(emotionReference, out animationData);
        }

        /// <summary>
        /// Returning true with null when not walking is deliberate input for switchAnimation: a
        /// null target means "stop whatever walk is running".
        /// </summary>
        private bool getWalkAnimation(CharacterAnimations animations, out CharacterAnimationData animationData)
        {
            if (isWalking)
            {
                return animations.GetWalkAnimation(emotionReference, out animationData);
            }
            else
            {
                animationData = null;
                return true;
            }
        }

        private bool getTalkAnimation(CharacterAnimations animations, out CharacterAnimationData animationData)
        {
            if (isTalking)
            {
                return animations.GetTalkAnimation(emotionReference, out animationData);
            }
            else
            {
                animationData = null;
                return true;
            }
        }

        /// <summary>
        /// Returns true when the slot should take the target, which is whenever either side is null
        /// or the identifiers differ, even if the start or stop itself failed. Same identifier on
        /// both returns false and touches nothing. Example: current Wait_A and target Wait_B on one
        /// animator start Wait_B (Started), then stop Wait_A (Stopped), returning true.
        /// </summary>
        private bool switchAnimation(CharacterAnimationData currentAnimationData, CharacterAnimationData targetAnimationData, CharacterAnimationParameter parameter)
        {
            if (currentAnimationData == null || targetAnimationData == null || currentAnimationData.AnimationRef.Identifier != targetAnimationData.AnimationRef.Identifier)
            {
                if (targetAnimationData != null && currentAnimationData != null)
                {
                    // With a shared animator, the target is started before the current clip is
                    // stopped. With different animators, the old clip stops first, then
                    // startAnimation enables the new animator and disables the previous one
                    // through setActiveAnimator.
                    if (targetAnimationData.Animator == currentAnimationData.Animator)
                    {
                        if (startAnimation(targetAnimationData, parameter))
                        {
                            throwAnimationStartedEvent(targetAnimationData);
                        }
                        if (stopAnimation(currentAnimationData, parameter))
                        {
                            throwAnimationStoppedEvent(currentAnimationData);
                        }

                    }
                    else
                    {
                        if (stopAnimation(currentAnimationData, parameter))
                        {
                            throwAnimationStoppedEvent(currentAnimationData);
                        }
                        if (startAnimation(targetAnimationData, parameter))
                        {
                            throwAnimationStartedEvent(targetAnimationData);
                        }
                    }
                }
                else
                {
                    // Covers the cases where one side is null: only the non-null side is stopped
                    // or started. When both are null, the method still returns true and the slot
                    // stays null.
                    if (currentAnimationData != null && stopAnimation(currentAnimationData, parameter))
                    {
                        throwAnimationStoppedEvent(currentAnimationData);
                    }
                    if (targetAnimationData != null && startAnimation(targetAnimationData, parameter))
                    {
                        throwAnimationStartedEvent(targetAnimationData);
                    }
                }

                return true;
            }

            return false;
        }

        // ANIMATION   ////////////////////

        private void updateIdleAnimations()
        {
            if (cachedPrioritisedAlignments == null)
            {
                var currAlignment = cachedCharacterComponent.GetAlignment();
                cachedDirection = cachedTransform.right = currAlignment.GetDirection();

                cachedDirection.GetPrioritisedAlignments(ref cachedPrioritisedAlignments);
            }

            var outfit = getOutfit(outfitEntry);

            // Idles never start while the outfit reports a running special animation. Only the
            // exact current alignment is checked, with no prioritised fallback.
            if (outfit != null && outfit.IsSpecialAnimationRunning() == false)
            {
                CharacterAnimations animations = null;
                CharacterAnimationData animationData = null;

                if (outfit.GetAnimations(cachedDirection.GetAlignment(), out animations) && animations.GetIdleAnimation(context, out animationData))
                {
                    // Each idle runs in its own coroutine, which raises Started and, once the clip
                    // finishes, Stopped.
                    StartCoroutine(handleAnimation(animationData, defaultParameter));
                }

            }
        }

        private void resetIdleAnimations()
        {
            if (cachedPrioritisedAlignments == null)
            {
                var currAlignment = cachedCharacterComponent.GetAlignment();
                cachedDirection = cachedTransform.right = currAlignment.GetDirection();

                cachedDirection.GetPrioritisedAlignments(ref cachedPrioritisedAlignments);
            }

            var outfit = getOutfit(outfitEntry);

            if (outfit != null)
            {
                // Stops active idles in every prioritised alignment, not just the current one,
                // using skipParameter, and reports them as Aborted.
                foreach (AgentAlignmentEnum alignment in cachedPrioritisedAlignments)
                {
                    CharacterAnimations animations = null;
                    List<CharacterAnimationData> animationData = null;

                    if (outfit.GetAnimations(alignment, out animations) && animations.GetActiveIdleAnimations(out animationData))
                    {
                        foreach (CharacterAnimationData data in animationData)
                        {
                            if (stopAnimation(data, skipParameter))
                            {
                                throwAnimationAbortedEvent(data);
                            }

                        }
                    }
                }

                // After aborting, idle timings of every animation set in the outfit are reset, so
                // the idle schedule restarts from the state change.
                var allAnimations = outfit.GetAnimations();

                foreach (CharacterAnimations animations in allAnimations)
                {
                    animations.ResetIdleAnimationTimings();
                }
            }
        }

        private IEnumerator handleAnimation(CharacterAnimationData animationData, CharacterAnimationParameter parameter)
        {
            ActiveCharacterAnimation activeAnimation = null;

            if (startAnimation(animationData, parameter, out activeAnimation))
            {
                throwAnimationStartedEvent(animationData);

                // Polls once per frame until the clip is no longer running or reports IsCompleted.
                while (isAnimationPlaying(animationData))
                {
                    yield return null;
                }

                // If the idle was already stopped elsewhere, for example aborted by
                // resetIdleAnimations, this stop fails and no Stopped event follows the Aborted
                // one.
                if (stopAnimation(animationData, parameter, out activeAnimation))
                {
                    throwAnimationStoppedEvent(animationData);
                }
            }
        }

        private IEnumerator handleTalkingAnimation(CharacterAnimationData talkAnimationData)
        {
            ActiveCharacterAnimation activeAnimation = null;

            // The activeAnimation handle obtained here is the one whose playback is manipulated
            // for lip sync; nothing happens unless the talk clip is already running.
            if (talkAnimationData != null && talkAnimationData.Animator.IsAnimationRunning(talkAnimationData.AnimationRef, out activeAnimation))
            {
                Debug.Log(string.Format("Start LipSync [Character: {0}, Animator: {1}, AnimationReference: {2}]", gameObject.name, talkAnimationData.Animator.name, talkAnimationData.AnimationRef.Name));

                // Runs once per frame for as long as the character component reports voice-over
                // playing.
                while (cachedCharacterComponent.IsVoiceOverRunning())
                {
                    var currentVolume = cachedCharacterComponent.GetVoiceOverVolume();

                    // Below 0.005 the clip is rewound to time 0 and paused; at or above it plays
                    // at normal speed. E.g. a volume of 0.003 holds the first frame, and 0.02
                    // resumes playback.
                    if (currentVolume < LIPSYNC_MOUTH_CLOSED_VOLUME)
                    {
                        activeAnimation.AnimationCurrent = 0f;
                        activeAnimation.AnimationTimeScale = 0f;
                    }
                    else
                    {
                        activeAnimation.AnimationTimeScale = 1f;
                    }

                    yield return null;
                }

                Debug.Log(string.Format("End LipSync [Character: {0}, Animator: {1}, AnimationReference: {2}]", gameObject.name, talkAnimationData.Animator.name, talkAnimationData.AnimationRef.Name));
            }
        }

        private bool startAnimation(CharacterAnimationData animationData, CharacterAnimationParameter parameter)
        {
            ActiveCharacterAnimation activeAnimation = null;
            return startAnimation(animationData, parameter, out activeAnimation);
        }

        private bool startAnimation(CharacterAnimationData animationData, CharacterAnimationParameter parameter, out ActiveCharacterAnimation activeAnimation)
        {
            // A successful start subscribes the animation's events so sound events can be
            // forwarded. It also makes this animator the active one, disabling the previous active
            // animator.
            if (animationData.Animator.TryStartAnimation(animationData.AnimationRef, parameter, out activeAnimation))
            {
                activeAnimation.AnimationEventOccuredEvent += onAnimationEventOccuredEvent;
                setActiveAnimator(animationData.Animator);

                return true;
            }

            return false;
        }

        private bool stopAnimation(CharacterAnimationData animationData, CharacterAnimationParameter parameter)
        {
            ActiveCharacterAnimation activeAnimation = null;
            return stopAnimation(animationData, parameter, out activeAnimation);
        }

        private bool stopAnimation(CharacterAnimationData animationData, CharacterAnimationParameter parameter, out ActiveCharacterAnimation activeAnimation)
        {
            // Unsubscribes only when the stop succeeds; a failed stop leaves any earlier
            // subscription in place.
            if (animationData.Animator.TryStopAnimation(animationData.AnimationRef, parameter, out activeAnimation))
            {
                activeAnimation.AnimationEventOccuredEvent -= onAnimationEventOccuredEvent;

                return true;
            }

            return false;
        }

        private bool isAnimationPlaying(CharacterAnimationData animationData)
        {
            ActiveCharacterAnimation activeAnimation = null;
            // A clip counts as playing only while the animator has it running and it has not
            // completed.
            if (animationData.Animator.IsAnimationRunning(animationData.AnimationRef, out activeAnimation))
            {
                return activeAnimation.IsCompleted == false;
            }

            return false;
        }

        private CharacterOutfit getOutfit(CharacterOutfitDatabaseEntry outfitEntry)
        {
            if (outfitEntry != null)
            {
                // Cache hit returns the existing instance without resetting anything; a miss
                // creates and caches it.
                if (outfitInstances.TryGetValue(outfitEntry.EntryKey.KeyID, out var outfit) == false)
                {
                    var outfitInstance = outfitEntry.GetOutfit();

                    if (outfitInstance != null)
                    {
                        // The prefab from the entry is cloned under outfitParent. If GetOutfit
                        // yields null, nothing is cached, so later calls try again and return
                        // null.
                        outfit = Instantiate(outfitInstance, outfitParent);

                        // Both calls use the project's GetComponent extension with true; the
                        // Tintmap call happens only when the entry asks for tinting.
                        outfit.gameObject.GetComponent<SortmapComponent>(true);

                        if (outfitEntry.UseTintmap)
                        {
                            outfit.gameObject.GetComponent<TintmapComponent>(true);
                        }

                        IEnumerable<CharacterAnimator> animators = outfit.GetAnimators();
                        // All animators of a fresh outfit start disabled; startAnimation later
                        // enables the one that actually plays a clip.
                        foreach (CharacterAnimator animator in animators)
                        {
                            animator.Disable();
                        }

                        outfitInstances.Add(outfitEntry.EntryKey.KeyID, outfit);
                    }

                    if(outfit != null)
                    {
                        // Sits inside the cache-miss branch, so idle timings are reset only when
                        // an outfit is newly created.
                        var animators = outfit.GetAnimations();
                        foreach (var animator in animators)
                        {
                            animator.ResetIdleAnimationTimings();
                        }
                    }
                }

                return outfit;
            }

            return null;
        }

        private void destroyOutfit(CharacterOutfitDatabaseEntry outfitEntry)
        {
            CharacterOutfit outfit = null;
            // No-op for an entry that was never instantiated; otherwise the instance is destroyed
            // and its key freed, so getOutfit will create it anew.
            if (outfitInstances.TryGetValue(outfitEntry.EntryKey.KeyID, out outfit))
            {
                Destroy(outfit.gameObject);
                outfitInstances.Remove(outfitEntry.EntryKey.KeyID);
            }
        }


        /// <summary>
        ///     Used to invoke the sound event for the other systems.
        /// </summary>
        private void onAnimationEventOccuredEvent(CharacterAnimationReference animationRef, CharacterAnimationEvent animationEvent)
        {
            switch (animationEvent.Type)
            {
                case CharacterAnimationEventType.Sound:
                    throwSoundEventOccured(animationRef, animationEvent);
                    break;
            }
        }

        // Game State Hanlding
        private void onCutsceneStateChangedEvent()
        {
            // The current state is read from the ActionSystem, not from the event, so the same
            // handler serves both the started and ended events as well as Start.
            bool isCutsceneActive = actionSystem.IsCutsceneRunning();

            if (context.isCutsceneActive != isCutsceneActive)
            {
                // The cutscene activation mode has changed...
                context.isCutsceneActive = isCutsceneActive;
                resetIdleAnimations();
            }
        }

        private void onGameStateChangedEvent(CBDatabaseRef stateRef)
        {
            // Compares by KeyId against the configured ingame state; any other state counts as not
            // ingame.
            bool isIngamActive = stateRef.KeyId == ingameStateRef.KeyId;

            if (context.isIngameStateActive != isIngamActive)
            {
                // The game state activation mode has changed...
                context.isIngameStateActive = isIngamActive;
                resetIdleAnimations();
            }

        }
        // ~Game State Handling

        // Character State Handling
        private void onOutfitChangedEvent(CharacterOutfitDatabaseEntry outfitEntry)
        {
            if (this.outfitEntry != null)
            {
                // Destroy last outfit to save memory and reinstantiate if necessary...
                if (outfitEntry == null || this.outfitEntry.EntryKey.KeyID != outfitEntry.EntryKey.KeyID)
                {
                    destroyOutfit(this.outfitEntry);
                }
            }

            // Activate new outfit
            this.outfitEntry = outfitEntry;
            // Re-picks the standard animations for the new entry, which also activates the new
            // outfit. Idles are reset after that.
            updateStandardAnimations(defaultParameter, defaultParameter, defaultParameter);
            resetIdleAnimations();
        }

        // emotions
        private void onEmotionChangedEvent(CharacterEmotionReference emotionReference)
        {
            // Only the identifier is copied into the owned emotionReference, and only a change of
            // identifier triggers re-selection.
            if (this.emotionReference.Identifier != emotionReference.Identifier)
            {
                this.emotionReference.Identifier = emotionReference.Identifier;

                updateStandardAnimations(defaultParameter, defaultParameter, defaultParameter);
                resetIdleAnimations();
            }
        }
        private void onAlignmentChangedEvent(AgentAlignmentEnum alignment)
        {
            if (cachedDirection.GetAlignment() != alignment)
            {
                // Writing transform.right rotates the object to the alignment's direction.
                // cachedDirection gets the same value, so LateUpdate does not handle this rotation
                // a second time.
                cachedDirection = cachedTransform.right = alignment.GetDirection();
                cachedDirection.GetPrioritisedAlignments(ref cachedPrioritisedAlignments);

                updateStandardAnimations(defaultParameter, defaultParameter, defaultParameter);
                resetIdleAnimations();
            }
        }

        // walking <-> idling
        private void onMovementStateChangedEvent(bool isWalking)
        {
            // Only real changes count; repeated false or true notifications do not restart
            // animations or reset idle timers.
            if (this.isWalking != isWalking)
            {
                this.isWalking = isWalking;

                updateStandardAnimations(defaultParameter, defaultParameter, defaultParameter);
                resetIdleAnimations();
            }
        }

        // talking
        private void onTalkingStateChangedEvent(bool isTalking)
        {
            // A change to talking switches in the talk clip and, when LipSyncActive, starts lip
            // sync; a change to not talking stops the talk clip.
            if (this.isTalking != isTalking)
            {
                this.isTalking = isTalking;

                updateStandardAnimations(defaultParameter, defaultParameter, defaultParameter);
                resetIdleAnimations();
            }
        }
        // ~Character State Handling

        private void throwAnimationStartedEvent(CharacterAnimationData animationData)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (CharacterAnimationStartedEvent != null)
            {
                CharacterAnimationStartedEvent(animationData.AnimationRef);
            }
        }

        private void throwAnimationStoppedEvent(CharacterAnimationData animationData)
        {
            if (CharacterAnimationStoppedEvent != null)
            {
                CharacterAnimationStoppedEvent(animationData.AnimationRef);
            }
        }

        private void throwAnimationAbortedEvent(CharacterAnimationData animationData)
        {
            if (CharacterAnimationAbortedEvent != null)
            {
                CharacterAnimationAbortedEvent(animationData.AnimationRef);
            }
        }

        private void throwSoundEventOccured(CharacterAnimationReference animationReference, CharacterAnimationEvent animationEvent)
        {
            if (SoundEventOccured != null)
            {
                SoundEventOccured(animationReference, animationEvent);
            }
        }

        /// <summary>
        /// Returns the active animator's current bounds directly, not the smoothed animatorBounds.
        /// When no animator has become active yet it returns false with emptyBounds.
        /// </summary>
        public bool GetAnimatorBounds(out Bounds bounds)
        {
            bounds = emptyBounds;

            if (activeAnimator != null)
            {
                bounds = activeAnimator.GetBounds();

                return true;
            }

            return false;
        }

    }
}
