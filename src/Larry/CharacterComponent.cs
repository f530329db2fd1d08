/*
 * Drives one on-screen character by forwarding movement to a NavigationAgent, animation requests
 * to a CharacterAnimationController and scaling to a ScalemapComponent, and by republishing their
 * state changes as its own events. Walk-sound events play a group chosen by the current outfit and
 * ground type, while other sound events play the clip or group they carry. Sounds started during
 * an animation are tracked per animation identifier so that an abort can stop them. The audio
 * system and the outfit database are static, shared by every instance, and fetched in Awake if
 * they are still missing.
 */
using System.Collections.Generic;
using UnityEngine;

using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Utils;

using ZalveTec.AI;
using ZalveTec.Databases;


namespace ZalveTec.Larry
{
    public class CharacterComponent : MonoBehaviour, CBComponent<AudioSystem>
    {

        #region Inner types

        public delegate void DestinationReachedDelegate();

        public delegate void DestinationChangedDelegate();

        /// <summary>
        /// Raised by SetAlignment with the new value, and only when it differs from the stored one.
        /// </summary>
        public delegate void AlignmentChangedDelegate(AgentAlignmentEnum aligment);

        public delegate void OutfitChangedDelegate(CharacterOutfitDatabaseEntry outfit);

        /// <summary>
        /// Handlers receive the component's own stored reference object, not the argument passed to
        /// SetEmotion, and later SetEmotion calls overwrite its Identifier in place.
        /// </summary>
        public delegate void EmotionChangedDelegate(CharacterEmotionReference emotionReference);

        public delegate void HotspotChangedDelegate(HotspotComponent hotspot);

        /// <summary>
        /// Raised from Update, so a change is reported at most once per frame and can arrive up to
        /// a frame late.
        /// </summary>
        public delegate void MovementChangedDelegate(bool isMoving);

        /// <summary>
        /// True comes from StartVoiceOver and false from StopVoiceOver, so the event follows those
        /// calls rather than the AudioSource's actual playback.
        /// </summary>
        public delegate void VoiceOverStateDelegate(bool isVoiceOverRunning);

        #endregion


        #region Events

        public event DestinationReachedDelegate DestinationReachedEvent;

        public event DestinationChangedDelegate DestinationChangedEvent;

        public event OutfitChangedDelegate OutfitChangedEvent;

        public event EmotionChangedDelegate EmotionChangedEvent;

        public event HotspotChangedDelegate HotspotChangedEvent;

        public event AlignmentChangedDelegate AlignmentChangedEvent;

        public event MovementChangedDelegate MovementStateChangedEvent;

        public event VoiceOverStateDelegate VoiceOverStateChangedEvent;

        #endregion


        #region Private properties

        [Header("References")]

        [SerializeField]
        private NavigationAgent navAgent;

        [SerializeField]
        private Transform characterTransform;

        [SerializeField]
        private CharacterController characterController;

        [SerializeField]
        private CharacterAnimationController characterAnimationController;

        [SerializeField]
        private ScalemapComponent characterScalemap;


        [Header("RunTime Data")]

        [SerializeField]
        [ReadOnly]
        private AgentAlignmentEnum alignment;

        /// <summary>
        /// Cached position and facing. Within this class, only SetPosition and SetAlignment write
        /// to it.
        /// </summary>
        private AlignedPosition alignedPosition = new AlignedPosition();

        [SerializeField]
        [ReadOnly]
        private Bounds animatorBounds;

        [SerializeField]
        [ReadOnly]
        private AudioSource currentVOSource;

        /// <summary>
        /// The last movement state Update saw, compared against the live state each frame to detect
        /// changes.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private bool isMoving;

        [SerializeField]
        [ReadOnly]
        private HotspotComponent currentHotspot;

        
        // Shared references, usually modified by GameObject holding this component

        private CBDatabaseRef currentGroundReference;

        /// <summary>
        /// A local copy whose KeyId is overwritten in place, so the caller's reference object is
        /// never stored.
        /// </summary>
        private CBDatabaseRef currentOutfitReference;

        private CharacterOutfitDatabaseEntry currentOutfit;

        private CharacterEmotionReference currentEmotionReference;


        // Internal data

        // SFX Ground Types mapping
        private Dictionary<string, SFXGroup> walksoundGroundDict;

        /// <summary>
        /// Sound sources started during each animation, keyed by animation identifier. A key exists
        /// only once that animation has started.
        /// </summary>
        private Dictionary<string, List<AudioSource>> animationSFXSources;

        #endregion

        #region static references

        /// <summary>
        /// Shared by every instance and set either by RegisterSystem or by the first Awake that
        /// finds it null.
        /// </summary>
        static AudioSystem audioSystem = null;

        private static CharacterOutfitDatabase characterOutfitDB = null;

        #endregion

        #region Component implementation

        /// <summary>
        /// Writes the static field, so one registration serves every character.
        /// </summary>
        public void RegisterSystem(AudioSystem audioSystem)
        {
            CharacterComponent.audioSystem = audioSystem;
        }
        #endregion



        #region Character methods

        /// <summary>
        /// Rebuilds the ground-to-walksound map only when the outfit key changes, so setting the
        /// same outfit again does nothing and raises no event. It needs characterOutfitDB, which
        /// Awake fetches.
        /// </summary>
        public void SetOutfit(CBDatabaseRef outfitRef)
        {
            if (currentOutfitReference == null)
                currentOutfitReference = new CBDatabaseRef();

            if (currentOutfitReference.KeyId != outfitRef.KeyId)
            {
                currentOutfitReference.KeyId = outfitRef.KeyId;

                CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(currentOutfitReference);

                
                if (walksoundGroundDict == null)
                    walksoundGroundDict = new Dictionary<string, SFXGroup>();

                // Cleared so that ground types from the previous outfit cannot keep playing that
                // outfit's walk sounds.
                walksoundGroundDict.Clear();

                // For each ground type the first list entry wins, and a later entry with the same
                // key is ignored.
                foreach (CharacterOutfitWalksoundsListEntry entry in outfitEntry.GetWalksounds())
                {
                    if (!walksoundGroundDict.ContainsKey(entry.GroundType.KeyId))
                        walksoundGroundDict.Add(entry.GroundType.KeyId, entry.Walksounds);
                }

                throwOutfitChangedEvent(outfitEntry);
            }
        }

        /// <summary>
        /// Copies only the Identifier into the stored reference and raises the event only when that
        /// identifier changes.
        /// </summary>
        public void SetEmotion(CharacterEmotionReference emotionReference)
        {
            if (currentEmotionReference == null)
                currentEmotionReference = new CharacterEmotionReference();

            if (currentEmotionReference.Identifier != emotionReference.Identifier)
            {
                currentEmotionReference.Identifier = emotionReference.Identifier;

                throwEmotionChangedEvent();
            }
        }

        /// <summary>
        /// Shows or hides every renderer of the character.
        /// </summary>
        public void SetVisibility(VisibilityStateEnum visibility)
        {
            foreach (Renderer characterRenderer in GetComponentsInChildren<Renderer>(true))
            {
                characterRenderer.enabled = visibility == VisibilityStateEnum.Show;
            }
        }

        /// <summary>
        /// Only stores the key. The walk sound is looked up when the next walk-sound event arrives,
        /// so nothing needs rebuilding here.
        /// </summary>
        public void SetGroundType(CBDatabaseRef groundReference)
        {
            if (currentGroundReference == null)
                currentGroundReference = new CBDatabaseRef();

            if (currentGroundReference.KeyId != groundReference.KeyId)
            {
                currentGroundReference.KeyId = groundReference.KeyId;
            }
        }


        public HotspotComponent GetHotspotComponent()
        {
            return currentHotspot;
        }


        public void SetHotspot(HotspotComponent hotspot)
        {
            if (currentHotspot != hotspot)
            {
                currentHotspot = hotspot;
                throwHotspotChangedEvent();
            }

        }


        /// <summary>
        /// Returns the cached position, which can differ from the transform if something other than
        /// SetPosition moves the character.
        /// </summary>
        public Vector3 GetPosition()
        {
            return alignedPosition.position;
        }

        /// <summary>
        /// Writes the cached position and the transform together. An equal position skips both
        /// writes.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            if (alignedPosition.position != position)
            {
                alignedPosition.position = position;
                characterTransform.position = position;            
            }

        }

        public AgentAlignmentEnum GetAlignment()
        {
            return alignedPosition.alignment;
        }

        /// <summary>
        /// Raises AlignmentChangedEvent only on a change. It does not turn the navigation agent;
        /// SetAlignedPosition does that.
        /// </summary>
        public void SetAlignment(AgentAlignmentEnum alignment)
        {
            if (alignedPosition.alignment != alignment)
            {
                alignedPosition.alignment = alignment;
                throwAlignmentChangedEvent(alignment);
            }
        }

        public AlignedPosition GetAlignedPosition()
        {
            return alignedPosition;
        }

        /// <summary>
        /// Disables the scalemap so the character stops rescaling with its position. With
        /// useScalemapValue true the current scale is kept; otherwise customValue is applied, so
        /// FreezeScale(false) with the default argument gives a scale of 0.
        /// </summary>
        public void FreezeScale(bool useScalemapValue = true, float customValue = 0.0f)
        {
            characterScalemap.enabled = false;

            if (!useScalemapValue)
            {
                characterScalemap.SetScale(customValue);
            }
        }

        /// <summary>
        /// Re-enables the scalemap, which then drives the scale again.
        /// </summary>
        public void UnfreezeScale()
        {
            characterScalemap.enabled = true;
        }

        public void SetParentTransform(Transform parent)
        {
            // Passing true keeps the character at the same world position while it changes parent.
            characterTransform.SetParent(parent, true);
        }

        /// <summary>
        /// The bounds the camera frames the character by: its animator bounds.
        /// </summary>
        public bool GetCameraBounds(out Bounds bounds)
        {
            return GetAnimatorBounds(out bounds);
        }

        public bool GetAnimatorBounds(out Bounds bounds)
        {
            return characterAnimationController.GetAnimatorBounds(out bounds);
        }


        public void SendToWaypoint(Waypoint waypoint)
        {
            navAgent.SendToWaypoint(waypoint);
        }


        public void SetToWaypoint(Waypoint waypoint)
        {
            navAgent.SetToWaypoint(waypoint);
        }

        /// <summary>
        /// Goes through the navigation agent, unlike SetPosition and SetAlignment, so the cached
        /// alignedPosition is not written here and AlignmentChangedEvent is not raised.
        /// </summary>
        public void SetAlignedPosition(AlignedPosition alignedPosition)
        {
            navAgent.SetToTarget(alignedPosition.position);
            navAgent.Align(alignedPosition.alignment);
        }

        public void SetTarget(Vector3 dest, AgentTargetTypeEnum targetType)
        {
            navAgent.SetTarget(dest, targetType);
        }


        public void Stop()
        {
            navAgent.Stop();
        }

        /// <summary>
        /// A paused agent counts as not moving, even while it reports moving.
        /// </summary>
        public bool IsMoving()
        {
            return navAgent.IsMoving() && !navAgent.IsPaused();
        }

        /// <summary>
        /// Only records the source and raises the event. This method does not play the source.
        /// </summary>
        public void StartVoiceOver(AudioSource voSource)
        {
            currentVOSource = voSource;
            throwVoiceOverStartedEvent();
        }

        public void StopVoiceOver()
        {
            currentVOSource = null;
            throwVoiceOverStoppedEvent();
        }

        /// <summary>
        /// Checks actual playback, so a finished clip reads false even before StopVoiceOver is
        /// called.
        /// </summary>
        public bool IsVoiceOverRunning()
        {
            if (currentVOSource != null)
                return currentVOSource.isPlaying;

            return false;
        }

        public float GetVoiceOverVolume()
        {
            if (currentVOSource != null)
                return currentVOSource.GetClipVolume();

            return 0.0f;            
        }


        /// <summary>
        /// Each animation and stance method below looks up the outfit entry for the given reference
        /// on every call instead of using the current outfit, so any outfit in the database can be
        /// targeted.
        /// </summary>
        public void PlaySpecialAnimation(CBDatabaseRef outfitReference, CharacterAnimationReference specialAnimationReference)
        {
            CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(outfitReference);
            characterAnimationController.StartSpecialAnimation(outfitEntry, specialAnimationReference);
        }

        public void StopSpecialAnimation(CBDatabaseRef outfitReference, CharacterAnimationReference specialAnimationReference)
        {
            CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(outfitReference);
            characterAnimationController.StopSpecialAnimation(outfitEntry, specialAnimationReference);
        }

        public void StopSpecialAnimationImmediate(CBDatabaseRef outfitReference, CharacterAnimationReference specialAnimationReference)
        {
            CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(outfitReference);
            characterAnimationController.StopSpecialAnimationImmediate(outfitEntry, specialAnimationReference);
        }

        public bool IsSpecialAnimationPlaying(CBDatabaseRef outfitReference, CharacterAnimationReference specialAnimationReference)
        {
            CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(outfitReference);
            return characterAnimationController.IsSpecialAnimationPlaying(outfitEntry, specialAnimationReference);
        }

        public void StartStanceTransition(CBDatabaseRef outfitReference, CharacterStanceReference stanceRef)
        {
            CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(outfitReference);
            characterAnimationController.StartStanceTransition(outfitEntry, stanceRef);
        }

        public void StopStanceTransition(CBDatabaseRef outfitReference, CharacterStanceReference stanceRef)
        {
            CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(outfitReference);
            characterAnimationController.StopStanceTransition(outfitEntry, stanceRef);
        }

        public void StopStanceTransitionImmediate(CBDatabaseRef outfitReference, CharacterStanceReference stanceRef)
        {
            CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(outfitReference);
            characterAnimationController.StopStanceTransitionImmediate(outfitEntry, stanceRef);
        }

        public bool IsStanceTransitionPlaying(CBDatabaseRef outfitReference, CharacterStanceReference stanceRef)
        {
            CharacterOutfitDatabaseEntry outfitEntry = characterOutfitDB.GetEntry(outfitReference);
            return characterAnimationController.IsStanceTransitionPlaying(outfitEntry, stanceRef);
        }

        #endregion

        #region Unity methods

        /// <summary>
        /// Static references are fetched only while they are still null, so the first instance's
        /// lookup is reused by every later one.
        /// </summary>
        private void Awake()
        {
            // as long as a instance does not get a system, try to get one via the system manager
            if( audioSystem == null)
                audioSystem = SystemManager.GetSystem<AudioSystem>();

            if (characterOutfitDB == null)
                characterOutfitDB = CBDatabaseManager.GetDatabase<CharacterOutfitDatabase>();


            // Created before OnEnable subscribes the animation handlers that read it.
            animationSFXSources = new Dictionary<string, List<AudioSource>>();             
        }

        /// <summary>
        /// Subscriptions follow the enable state, so a disabled character ignores agent and
        /// animation callbacks.
        /// </summary>
        private void OnEnable()
        {
            navAgent.DestinationReachedEvent += this.onDestinationReached;
            navAgent.DestinationChangedEvent += this.onDestinationChanged;

            characterAnimationController.CharacterAnimationStartedEvent += this.onAnimationStartedEvent;
            characterAnimationController.CharacterAnimationStoppedEvent += this.onAnimationStoppedEvent;
            characterAnimationController.CharacterAnimationAbortedEvent += this.onAnimationAbortedEvent;

            characterAnimationController.SoundEventOccured += this.onSoundEventOccured;           
       }

        private void OnDisable()
        {
            navAgent.DestinationReachedEvent -= this.onDestinationReached;
            navAgent.DestinationChangedEvent -= this.onDestinationChanged;

            characterAnimationController.CharacterAnimationStartedEvent -= this.onAnimationStartedEvent;
            characterAnimationController.CharacterAnimationStoppedEvent -= this.onAnimationStoppedEvent;
            characterAnimationController.CharacterAnimationAbortedEvent -= this.onAnimationAbortedEvent;

            characterAnimationController.SoundEventOccured -= this.onSoundEventOccured;
        }

        /// <summary>
        /// Removing a handler that is not subscribed is a no-op for C# events, so repeating
        /// OnDisable's removals here does nothing harmful.
        /// </summary>
        private void OnDestroy()
        {
            navAgent.DestinationReachedEvent -= this.onDestinationReached;
            navAgent.DestinationChangedEvent -= this.onDestinationChanged;

            characterAnimationController.CharacterAnimationStartedEvent -= this.onAnimationStartedEvent;
            characterAnimationController.CharacterAnimationStoppedEvent -= this.onAnimationStoppedEvent;
            characterAnimationController.CharacterAnimationAbortedEvent -= this.onAnimationAbortedEvent;

            characterAnimationController.SoundEventOccured -= this.onSoundEventOccured;
        }

        /// <summary>
        /// Polls the agent each frame and turns its state into a change event.
        /// </summary>
        private void Update()
        {
            bool movement = IsMoving();

            if (this.isMoving != movement)
            {
                this.isMoving = movement;
                throwMovementStateChangedEvent();
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Creates an empty list the first time an animation starts. Sound events from animations
        /// that never started are not tracked.
        /// </summary>
        private void onAnimationStartedEvent(CharacterAnimationReference animationReference)
        {
            List<AudioSource> audioList;

            if(!animationSFXSources.TryGetValue(animationReference.Identifier, out audioList))
            {
                audioList = new List<AudioSource>();
                animationSFXSources.Add(animationReference.Identifier, audioList);
            }
        }

        /// <summary>
        /// Clears the tracking without stopping the sounds, so they play to their end.
        /// </summary>
        private void onAnimationStoppedEvent(CharacterAnimationReference animationReference)
        {
            List<AudioSource> audioList;

            if (animationSFXSources.TryGetValue(animationReference.Identifier, out audioList))
            {
                audioList.Clear();
            }
        }

        /// <summary>
        /// Stops every sound tracked for the animation, then clears the list.
        /// </summary>
        private void onAnimationAbortedEvent(CharacterAnimationReference animationReference)
        {
            List<AudioSource> audioList;

            if (animationSFXSources.TryGetValue(animationReference.Identifier, out audioList))
            {
                foreach(AudioSource src in audioList)
                {
                    audioSystem.StopSFX(src);
                }

                audioList.Clear();
            }
        }

        /// <summary>
        /// For walk sounds, the current ground key is looked up in the current outfit's map;
        /// otherwise the event's object is used as an SFXGroup or an AudioClip. With no ground
        /// type, no outfit, no mapping or another object type, the clip stays null and is still
        /// passed to PlaySFX.
        /// </summary>
        private void onSoundEventOccured(CharacterAnimationReference animationReference, CharacterAnimationEvent animationEvent)
        {
            AudioClip soundClip = null;

            if (!animationEvent.IsWalkSound)
            {
                if (animationEvent.Object is SFXGroup)
                {
                    SFXGroup group = animationEvent.Object as SFXGroup;
                    soundClip = group.GetClip();
                }
                else if (animationEvent.Object is AudioClip)
                {
                    soundClip = animationEvent.Object as AudioClip;
                }
            }
            else
            {
                SFXGroup group = null;

                if (currentGroundReference != null && walksoundGroundDict != null)
                {

                    if (walksoundGroundDict.TryGetValue(currentGroundReference.KeyId, out group))
                    {
                        soundClip = group.GetClip();
                    }
                }
            }

            AudioSource soundSrc = audioSystem.PlaySFX(soundClip);

            List<AudioSource> audioList;

            // Each source is recorded once per animation, even if the audio system returns the
            // same source for several events.
            if( soundSrc != null && animationSFXSources.TryGetValue(animationReference.Identifier, out audioList))
            {
                if(!audioList.Contains(soundSrc))
                    audioList.Add(soundSrc);
            }
        }



        /// <summary>
        /// Each raise method below calls its event only when it has subscribers, which avoids
        /// invoking a null delegate.
        /// </summary>
        private void throwAlignmentChangedEvent(AgentAlignmentEnum alignment)
        {
            if (AlignmentChangedEvent != null)
                AlignmentChangedEvent(alignment);
        }

        private void throwOutfitChangedEvent(CharacterOutfitDatabaseEntry outfitEntry)
        {
            if (OutfitChangedEvent != null)
                OutfitChangedEvent(outfitEntry);

        }

        private void throwEmotionChangedEvent()
        {
            if (EmotionChangedEvent != null)
                EmotionChangedEvent(currentEmotionReference);

        }

        private void throwHotspotChangedEvent()
        {
            if (HotspotChangedEvent != null)
                HotspotChangedEvent(currentHotspot);
        }

        private void throwMovementStateChangedEvent()
        {
            if (MovementStateChangedEvent != null)
                MovementStateChangedEvent(this.isMoving);
        }

        private void throwVoiceOverStartedEvent()
        {
            if (VoiceOverStateChangedEvent != null)
                VoiceOverStateChangedEvent(true);
        }

        private void throwVoiceOverStoppedEvent()
        {
            if (VoiceOverStateChangedEvent != null)
                VoiceOverStateChangedEvent(false);
        }

        /// <summary>
        /// Relays the navigation agent's event unchanged to this component's subscribers.
        /// </summary>
        private void onDestinationChanged()
        {
            if(DestinationChangedEvent != null)
                DestinationChangedEvent();
        }


        private void onDestinationReached()
        {
            if (DestinationReachedEvent != null)
                DestinationReachedEvent();
        }

        #endregion

    }

}
