/*
 * Sets a bear's Spine animation from two integer variables and keeps skip-event handlers attached
 * while the component is enabled. Start plays the looping talking animation only when both the
 * wedding-done and music-needed variables are 0. Any other value puts the bear in its non-looping
 * normal state, which Skip also reaches. Handlers are added in Start and again in OnEnable, and
 * removed in OnDisable and OnDestroy.
 */
using ZalveTec.Actions;
using ZalveTec.References;
using ZalveTec.Systems;
using ZalveTec.Variables;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
	public class Pier69Amusement_BearAnimationController: MonoBehaviour, CBComponent<ActionSystem> 
	{
		[SerializeField] SkeletonAnimation bearSkeletonAnimation = default;
		[SerializeField] CBIntVariableData musicNeededVariableData = default;
		[SerializeField] CBIntVariableData weddingDoneVariableData = default;

		[Header("Animations")]
		[SerializeField, SpineAnimation(dataField: "bearSkeletonAnimation")] string bearTalkingAnimation = default;
		[SerializeField, SpineAnimation(dataField: "bearSkeletonAnimation")] string bearState = default;

		static VariableSystem variableSystem = default;
		static ActionSystem actionSystem = default;

		bool isSkipping = default;
		bool started = default;

		public void RegisterSystem(VariableSystem variableSystem) => Pier69Amusement_BearAnimationController.variableSystem = variableSystem;

		public void RegisterSystem(ActionSystem actionSystem) => Pier69Amusement_BearAnimationController.actionSystem = actionSystem;

		void Start() 
		{
			if(actionSystem == null) 
			{
				RegisterSystem(SystemManager.GetSystem<ActionSystem>());
			}

			if(variableSystem == null) 
			{
				RegisterSystem(SystemManager.GetSystem<VariableSystem>());
			}

			// For example, wedding done 0 and music needed 1 fails this test, so the bear goes to
			// its normal state.
			if(variableSystem.Evaluate(weddingDoneVariableData) == 0 && variableSystem.Evaluate(musicNeededVariableData) == 0) 
			{
				PlayTalkingAnimation();
			}
			else 
			{
				SetNormalState();
			}
	
			actionSystem.StartedSkippingEvent +=onStartedSkipping;
			actionSystem.StoppedSkippingEvent +=onStoppedSkipping;
			started = true;
		}

		void OnEnable() 
		{
			// The first OnEnable runs before Start, when the action system may be unset; the
			// started flag leaves that first subscription to Start.
			if(started) 
			{
				actionSystem.StartedSkippingEvent +=onStartedSkipping;
				actionSystem.StoppedSkippingEvent +=onStoppedSkipping;
			}
		}

		void OnDestroy() 
		{
			actionSystem.StartedSkippingEvent -=onStartedSkipping;
			actionSystem.StoppedSkippingEvent -=onStoppedSkipping;
		}

		/// <summary>
		/// Both disable and destroy remove the handlers, so a disabled bear stops tracking skip
		/// state until OnEnable adds them again.
		/// </summary>
		void OnDisable() 
		{
			actionSystem.StartedSkippingEvent -=onStartedSkipping;
			actionSystem.StoppedSkippingEvent -=onStoppedSkipping;		}

		[ExposeMethod]
		public void PlayTalkingAnimation() 
		{			
			bearSkeletonAnimation.AnimationState.SetAnimation(0, bearTalkingAnimation, true);
		}

		[ExposeMethod]
		void Skip() 
		{
			SetNormalState();
		}

		[ExposeMethod]
		public void SetNormalState() 
		{			
			// Clearing first makes the normal pose start without a mix from the talking loop;
			// since it plays once, it stays on its last frame.
			bearSkeletonAnimation.AnimationState.ClearTrack(0);
			bearSkeletonAnimation.AnimationState.SetAnimation(0, bearState, false);
		}

		void onStoppedSkipping() => isSkipping = false;

		void onStartedSkipping() => isSkipping = true;
    }
}
