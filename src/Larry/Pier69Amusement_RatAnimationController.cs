/*
 * Drives a rat's Spine animations. Scripted enter and bite clips run as coroutines, and once the
 * rat is active, Update plays a random blink or tail clip after each pause. The active flag is set
 * by the rat-active expression callback and by SkipDroppingRat. The enter and bite coroutines also
 * set it when skipping is on, and then skip their clip. Skip start and stop events from the action
 * system toggle isSkipping, and the end of skipping clears track 0.
 */
using ZalveTec.Actions;
using ZalveTec.Expressions;
using ZalveTec.References;
using ZalveTec.Systems;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
	public class Pier69Amusement_RatAnimationController: MonoBehaviour, CBComponent<ActionSystem> 
	{
		[SerializeField] SkeletonAnimation ratAnimationSkeleton = default;
		[SerializeField] CBBoolExpressionData ratActiveExpression = default;

		[Header("Animations")]
		[SerializeField, SpineAnimation(dataField: "ratAnimationSkeleton")] string ratEnterAnimation = default;
		[SerializeField, SpineAnimation(dataField: "ratAnimationSkeleton")] string ratBiteAnimation = default;
		[SerializeField, SpineAnimation(dataField: "ratAnimationSkeleton")] string ratIdleAnimation = default;
		[SerializeField, SpineAnimation(dataField: "ratAnimationSkeleton")] string ratBlinkAnimation = default;
		[SerializeField, SpineAnimation(dataField: "ratAnimationSkeleton")] string ratTailAnimation = default;

		/// <summary>
		/// Shared by every instance; only an instance that finds a system unset looks it up.
		/// </summary>
		static ExpressionSystem expressionSystem = default;
		static ActionSystem actionSystem = default;

		float timer = default;
		float pausingTime = default;
		bool isActive = default;
		bool isSkipping = default;

		public void RegisterSystem(ExpressionSystem expressionSystem) => Pier69Amusement_RatAnimationController.expressionSystem = expressionSystem;

		public void RegisterSystem(ActionSystem actionSystem) => Pier69Amusement_RatAnimationController.actionSystem = actionSystem;

		void Start() 
		{
			if(expressionSystem == null) 
			{
				RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
			}

			if(actionSystem == null) 
			{
				RegisterSystem(SystemManager.GetSystem<ActionSystem>());
			}

			actionSystem.StartedSkippingEvent +=onStartedSkipping;
			actionSystem.StoppedSkippingEvent +=onStoppedSkipping;

			// The callback sets the rat active on any change of the expression, without reading
			// its value.
			expressionSystem.RegisterExpressionChangedCallback(ratActiveExpression, SetActiveState);

			timer = 0.0f;
			// The integer overload of Random.Range excludes its upper bound, so the pause is 6, 7
			// or 8 seconds; it is set only here.
			pausingTime = Random.Range(6, 9);
			isActive = false;
		}

		[ExposeMethod]
		public void SetActiveState() => isActive = true;

		void Update() 
		{
			// The timer runs even while the rat is inactive, so a rat activated after a long wait
			// plays its first random clip on the next frame.
			timer += Time.deltaTime;

			if(timer > pausingTime && isActive) 
			{
				PlayRandomAnimation();
			}
		}
 
		void PlayRandomAnimation() 
		{
			// Clearing the track first lets the new one-shot clip start without a mix from
			// whatever was playing.
			ratAnimationSkeleton.AnimationState.ClearTrack(0);

			if(Random.value < 0.5f) 
			{
				StartCoroutine(PlayBlinkAnimation());
			}
			else 
			{
				StartCoroutine(PlayTailAnimation());
			}

			// The pause is counted from when a clip starts, so the clip's own length is part of
			// it.
			timer = 0.0f;
		}

		[ExposeMethod]
		void PlayIdleAnimation() 
		{	
			ratAnimationSkeleton.AnimationState.ClearTrack(0);		
			ratAnimationSkeleton.AnimationState.SetAnimation(0, ratIdleAnimation, true);
		}

		[ExposeMethod]
		IEnumerator PlayBlinkAnimation() 
		{
			Spine.TrackEntry entry = ratAnimationSkeleton.AnimationState.SetAnimation(0, ratBlinkAnimation, false);

			while(!entry.IsComplete) 
			{
				yield return null;
			}
		}

		[ExposeMethod]
		IEnumerator PlayTailAnimation() 
		{
			Spine.TrackEntry entry = ratAnimationSkeleton.AnimationState.SetAnimation(0, ratTailAnimation, false);

			while(!entry.IsComplete) 
			{
				yield return null;
			}
		}

		[ExposeMethod]
		IEnumerator PlayEnterAnimation() 
		{
			// With skipping on, the clip is not played and the rat goes straight to its active
			// state.
			if(isSkipping) 
			{
				SetActiveState();
				yield break;
			}
			
			Spine.TrackEntry entry = ratAnimationSkeleton.AnimationState.SetAnimation(0, ratEnterAnimation, false);

			while(!entry.IsComplete) 
			{
				yield return null;
			}
		}

		[ExposeMethod]
		IEnumerator PlayBiteAnimation() 
		{
			if(isSkipping) 
			{
				SetActiveState();
				yield break;
			}

			Spine.TrackEntry entry = ratAnimationSkeleton.AnimationState.SetAnimation(0, ratBiteAnimation, false);

			while(!entry.IsComplete) 
			{
				yield return null;
			}
		}

		[ExposeMethod]
		public void SkipDroppingRat() 
		{
			// The empty animation with zero mix drops the current clip at once, so the idle pose
			// plays with no blend; here idle is set to play once, not loop.
			ratAnimationSkeleton.AnimationState.SetEmptyAnimation(0, 0.0f);
			ratAnimationSkeleton.AnimationState.SetAnimation(0, ratIdleAnimation, false);
			SetActiveState();
		}

		void onStoppedSkipping() 
		{
			ratAnimationSkeleton.AnimationState.ClearTrack(0);
			isSkipping = false;
		} 

		void onStartedSkipping() => isSkipping = true;

		void OnDestroy() 
		{
			actionSystem.StartedSkippingEvent -=onStartedSkipping;
			actionSystem.StoppedSkippingEvent -=onStoppedSkipping;
		}
	}

}
