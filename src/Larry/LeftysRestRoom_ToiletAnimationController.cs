/*
 * Drives a character's Spine animation in a restroom scene from expression-system state. Start
 * picks an initial looping pose. While the active flag is set, Update starts a coroutine that
 * plays one random one-shot clip each time the timer passes waitBetweenAnimations.
 * isNonIdleAnimationPlaying links that coroutine with Update and SetAnimationStateInActive, so
 * neither starts a clip over one in progress. A band-aid attachment is shown or hidden whenever
 * its expression changes, through a callback registered while the component is enabled.
 */
using ZalveTec.Expressions;
using ZalveTec.References;
using ZalveTec.Systems;
using Spine.Unity;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Larry
{
	public class LeftysRestRoom_ToiletAnimationController : MonoBehaviour, CBComponent<ExpressionSystem>, CBComponent<AudioSystem> 
	{
		[SerializeField] SkeletonAnimation beckySkeletonAnimation = default;
		[SerializeField] CBBoolExpressionData bandAidActiveExpression = default;
		[SerializeField] CBBoolExpressionData beckyOnToiletExpression = default;
		[SerializeField] CBBoolExpressionData beckyLeftExpression = default;
		[SerializeField, SpineSlot] string bandAidSlot = default;
		[SerializeField, SpineAttachment(slotField: "bandAidSlot", currentSkinOnly = true)] string bandAidAttachement = default;

		[Header("Animations")]
		[SerializeField, SpineAnimation(dataField: "beckySkeletonAnimation")] string legsTenseAnimation = default;
		[SerializeField, SpineAnimation(dataField: "beckySkeletonAnimation")] string combinedLongerAnimation = default;
		[SerializeField, SpineAnimation(dataField: "beckySkeletonAnimation")] string waitAfterAnimation = default;
		[SerializeField, SpineAnimation(dataField: "beckySkeletonAnimation")] string waitBeforeAnimation = default;
		[SerializeField, SpineAnimation(dataField: "beckySkeletonAnimation")] string waitDuringAnimation = default;
		[SerializeField] float waitBetweenAnimations = default;

		[Header("SFX")]
		[SerializeField] AudioClip shitSFX = default;

		bool active = default;
		bool isNonIdleAnimationPlaying = default;
		bool started = default;

		float timer = default;

		/// <summary>
		/// Static, so every instance shares these systems; once one instance has them, the others
		/// skip the SystemManager lookup.
		/// </summary>
		static AudioSystem audioSystem = default;
		static ExpressionSystem expressionSystem = default;

		public void RegisterSystem(AudioSystem audioSystem) => LeftysRestRoom_ToiletAnimationController.audioSystem = audioSystem;

		public void RegisterSystem(ExpressionSystem expressionSystem) => LeftysRestRoom_ToiletAnimationController.expressionSystem = expressionSystem;
		
		void Start() 
		{
			if(expressionSystem == null) 
			{
				RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
			}

			// The checks run in priority order: having left wins over being on the toilet, and
			// with neither true the before-wait loop plays. Only the on-toilet case turns on
			// random animations.
			bool beckyLeft = expressionSystem.Evaluate(beckyLeftExpression);
			bool beckyOnToilet = expressionSystem.Evaluate(beckyOnToiletExpression);

			if(beckyLeft) 
			{
				PlayWaitAfterAnimation();
			}
			else if(beckyOnToilet) 
			{
				SetAnimationStateActive();
			}
			else 
			{
				PlayWaitBeforeAnimation();
			}

			// The first OnEnable runs before Start, when the expression system may still be unset,
			// so the first registration happens here and the started flag keeps OnEnable from
			// adding it early. The direct call applies the current value without waiting for a
			// change.
			expressionSystem.RegisterExpressionChangedCallback(bandAidActiveExpression, UpdateBandAidState);
			UpdateBandAidState();
			started = true;

			// Audio is used only by PlayCombinedLongerAnimation, which is reached later through
			// Update, so the lookup can come after the animation setup.
			if(audioSystem == null) 
			{
				RegisterSystem(SystemManager.GetSystem<AudioSystem>());
			}
		}

		void Update() 
		{
			// No new random animation starts while one plays; PlayRandomAnimations resets the
			// timer on completion.
			if(timer > waitBetweenAnimations && active && !isNonIdleAnimationPlaying) 
			{
				timer = 0.0f;
				StartCoroutine(PlayRandomAnimations());
			}
			else 
			{
				// The timer also runs while a clip plays, but PlayRandomAnimations sets it back to
				// zero when the clip ends.
				timer += Time.deltaTime;
			}
		}

		[ExposeMethod]
		public void SetAnimationStateActive() => active = true;

		[ExposeMethod]
		public IEnumerator SetAnimationStateInActive() 
		{
			active = false;

			// Polls once per frame, so the during-wait loop replaces a random clip only after that
			// clip finishes instead of cutting it off.
			while(isNonIdleAnimationPlaying) 
			{
				yield return null;
			}

			PlayWaitDuringAnimation();
		}

		[ExposeMethod]
		public IEnumerator PlayRandomAnimations() 
		{
			isNonIdleAnimationPlaying = true;

			Spine.TrackEntry entry;

			// An even split: a Random.value of 0.3 picks legs-tense, and 0.7 picks the longer clip
			// with its sound effect.
			if(Random.value < 0.5f) 
			{
				entry = PlayLegsTenseAnimation();
			}
			else 
			{
				entry = PlayCombinedLongerAnimation();
			}
			
			yield return new WaitForSpineAnimationComplete(entry);
			timer = 0.0f;
			isNonIdleAnimationPlaying = false;
		}

		void UpdateBandAidState() 
		{
			bool active = expressionSystem.Evaluate(bandAidActiveExpression);
			// A null attachment name empties the slot, which hides the band-aid.
			beckySkeletonAnimation.skeleton.SetAttachment(bandAidSlot, active ? bandAidAttachement : null);
		}

		void OnEnable() 
		{
			if(started) 
			{
				expressionSystem.RegisterExpressionChangedCallback(bandAidActiveExpression, UpdateBandAidState);
				UpdateBandAidState();
			}
		}

		/// <summary>
		/// Deregistration happens on both disable and destroy; a second removal of the same
		/// callback is expected to have no effect. A random animation that a deactivation cut off
		/// no longer counts as playing.
		/// </summary>
		void OnDisable() 
		{
			isNonIdleAnimationPlaying = false;
			if(expressionSystem != null) 
			{
				expressionSystem.DeregisterExpressionChangedCallback(bandAidActiveExpression, UpdateBandAidState);	
			}
		}

		void OnDestroy() 
		{
			if(expressionSystem != null) 
			{
				expressionSystem.DeregisterExpressionChangedCallback(bandAidActiveExpression, UpdateBandAidState);	
			}
		}

		Spine.TrackEntry PlayLegsTenseAnimation() 
		{
			// The track is cleared before the non-looping clip is set, so the clip starts without
			// a mix from the looped pose.
			beckySkeletonAnimation.AnimationState.ClearTrack(0);
			return beckySkeletonAnimation.AnimationState.SetAnimation(0, legsTenseAnimation, false);
		}

		Spine.TrackEntry PlayCombinedLongerAnimation() 
		{
			beckySkeletonAnimation.AnimationState.ClearTrack(0);
			audioSystem.PlaySFX(shitSFX);
			return beckySkeletonAnimation.AnimationState.SetAnimation(0, combinedLongerAnimation, false);
		}

		void PlayWaitBeforeAnimation() => beckySkeletonAnimation.AnimationState.SetAnimation(0, waitBeforeAnimation, true);
		void PlayWaitDuringAnimation() => beckySkeletonAnimation.AnimationState.SetAnimation(0, waitDuringAnimation, true);
		void PlayWaitAfterAnimation() => beckySkeletonAnimation.AnimationState.SetAnimation(0, waitAfterAnimation, true);
	}
}
