/*
 * Shows a drone and plays its Spine animations while honoring the action system's skip mode. If
 * the drone's expression is true, Start shows it in its idle loop. Start also subscribes to skip
 * start and stop events, which toggle isSkipping. PlayCutAnimation plays the cut clip once, but if
 * skipping is on before or during the clip, the clip is dropped and the drone hidden instead.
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
	public class LeftysUpstairs_DroneAnimationController: MonoBehaviour, CBComponent<ActionSystem> 
	{
		[SerializeField] SkeletonAnimation droneAnimationSkeleton = default;
		[SerializeField] CBBoolExpressionData droneActiveExpression = default;

		[Header("Animations")]
		[SerializeField, SpineAnimation(dataField: "droneAnimationSkeleton")] string idleAnimation = default;
		[SerializeField, SpineAnimation(dataField: "droneAnimationSkeleton")] string cutAnimation = default;

		static ExpressionSystem expressionSystem = default;
		static ActionSystem actionSystem = default;

		bool isSkipping = default;

		public void RegisterSystem(ExpressionSystem expressionSystem) => LeftysUpstairs_DroneAnimationController.expressionSystem = expressionSystem;

		public void RegisterSystem(ActionSystem actionSystem) => LeftysUpstairs_DroneAnimationController.actionSystem = actionSystem;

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

			// If the expression is false, the drone object keeps whatever active state the scene
			// gave it.
			bool droneActive = expressionSystem.Evaluate(droneActiveExpression);
			
			if(droneActive) 
			{
				SetActiveState();
			}

			actionSystem.StartedSkippingEvent +=StartedSkipping;
			actionSystem.StoppedSkippingEvent +=StoppedSkipping;
			// Skip state starts false no matter what the action system is doing at startup; only a
			// later event sets it.
			isSkipping = false;
		}

		void SetActiveState() 
		{
			droneAnimationSkeleton.gameObject.SetActive(true);
			PlayIdleAnimation();
		}

		[ExposeMethod]
		public void PlayIdleAnimation() 
		{
			droneAnimationSkeleton.AnimationState.SetAnimation(0, idleAnimation, true);
		}

		[ExposeMethod]
		public IEnumerator PlayCutAnimation() 
		{
			if(isSkipping) 
			{
				SkipDroneCutAnimation();
				yield break;
			}

			droneAnimationSkeleton.AnimationState.ClearTrack(0);
			Spine.TrackEntry entry = droneAnimationSkeleton.AnimationState.SetAnimation(0, cutAnimation, false);

			// Checked every frame, so a skip that begins mid-clip takes effect on the next frame.
			while(!entry.IsComplete) 
			{
				if(isSkipping) 
				{
					SkipDroneCutAnimation();
					yield break;
				}

				yield return null;
			}
		}

		[ExposeMethod]
		public void SkipDroneCutAnimation() 
		{
			// A zero mix duration empties track 0 at once, before the object is hidden.
			droneAnimationSkeleton.AnimationState.SetEmptyAnimation(0, 0.0f);
			droneAnimationSkeleton.gameObject.SetActive(false);
		}

		void OnDestroy() 
		{
			actionSystem.StartedSkippingEvent -=StartedSkipping;
			actionSystem.StoppedSkippingEvent -=StoppedSkipping;
		}

		void StoppedSkipping() => isSkipping = false;

		void StartedSkipping() => isSkipping = true;
    }
}
