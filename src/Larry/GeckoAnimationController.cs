/*
 * Drives a Spine skeleton through a cycle of off-screen, transition and on-screen states, and
 * hands each step to one of the configured actions in the ActionSystem. Start enters the
 * off-screen state. After that, each changeState call either starts InAction, or, while on screen,
 * counts one more idle. Each idle restarts OnScreenAction until the count from
 * numTimesIdleExpression is reached, and then OutAction starts. The exposed coroutines play the
 * in, out or idle clip on track 0 and end when it completes. setOnScreenState and
 * setOffScreenState close a transition. Both systems are static, so every instance uses whichever
 * was registered last.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.Expressions;
using ZalveTec.References;
using ZalveTec.Systems;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace ZalveTec.Larry
{
    public class GeckoAnimationController : MonoBehaviour, CBComponent<ActionSystem>, CBComponent<ExpressionSystem>
    {
        /// <summary>
        /// TransitionState has no case in changeState, so changeState does nothing from the moment
        /// InAction or OutAction starts until setOnScreenState or setOffScreenState is called.
        /// </summary>
        enum GeckoAnimationStateEnum {
            OffScreenState,
            TransitionState,
            OnScreenState
        }


        [SerializeField]
        private GeckoAnimationControllerAnimaions animations;

        [Header("Expressions"), SerializeField]
        private CBIntExpressionData numTimesIdleExpression;

        [Header("Actions"), SerializeField]
        private CBBaseAction InAction;
        
        [SerializeField]
        private CBBaseAction OutAction;

        [SerializeField]
        private CBBaseAction OnScreenAction;

        [SerializeField]
        private CBBaseAction OffScreenAction;

        /// <summary>
        /// Static fields are shared by all instances, and Start only asks SystemManager for a
        /// system when none has been registered yet.
        /// </summary>
        private static ActionSystem actionSystem;
        private static ExpressionSystem expressionSystem;

        GeckoAnimationStateEnum currentAnimationState;
        /// <summary>
        /// numIdlesTotal is evaluated once, each time the on-screen state is entered, so changes to
        /// the expression during an on-screen stretch are not seen until the next entry.
        /// </summary>
        int numIdlesTotal;
        int numIdlesSoFar;



        public void RegisterSystem(ActionSystem actionSystem)
        {
            GeckoAnimationController.actionSystem = actionSystem;
        }

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            GeckoAnimationController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            // Must run after the system lookups above, because setOffScreenState immediately
            // starts OffScreenAction through actionSystem.
            setOffScreenState();
        }

        [ExposeMethod]
        IEnumerator playInAnimation()
        {
            TrackEntry entry = animations.GeckoAnimationSkeleton.AnimationState.SetAnimation(0, animations.GeckoInAnimation, false);
            // The clip is set with loop false, so the coroutine waits one frame at a time until
            // Spine marks the entry complete at the end of one play-through.
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
         IEnumerator playOutAnimation()
        {
            TrackEntry entry = animations.GeckoAnimationSkeleton.AnimationState.SetAnimation(0, animations.GeckoOutAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        IEnumerator playIdleAnimation()
        {
            TrackEntry entry = animations.GeckoAnimationSkeleton.AnimationState.SetAnimation(0, animations.GeckoIdleAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        void setOnScreenState()
        {
            // Loops the on-screen clip on track 0, replacing whatever in or idle clip was playing
            // there.
            animations.GeckoAnimationSkeleton.AnimationState.SetAnimation(0, animations.GeckoOnScreenStateAnimation, true);

            currentAnimationState = GeckoAnimationStateEnum.OnScreenState;
            // Counting starts at 1, which includes the OnScreenAction started below. With
            // numIdlesTotal 3, the first changeState raises the count to 2 and restarts
            // OnScreenAction, and the second raises it to 3 and starts OutAction. A total of 1 or
            // less sends the first changeState straight to OutAction.
            numIdlesSoFar = 1;
            numIdlesTotal = expressionSystem.Evaluate(numTimesIdleExpression);
            actionSystem.StartAction(OnScreenAction);
        }

        [ExposeMethod]
        void setOffScreenState()
        {
            currentAnimationState = GeckoAnimationStateEnum.OffScreenState;

            actionSystem.StartAction(OffScreenAction);
        }

        [ExposeMethod]
        void changeState()
        {
            
            switch (currentAnimationState)
            {
                case GeckoAnimationStateEnum.OnScreenState:
                    {
                        numIdlesSoFar++;

                        if(numIdlesSoFar >= numIdlesTotal)
                        {
                            currentAnimationState = GeckoAnimationStateEnum.TransitionState;

                            actionSystem.StartAction(OutAction);
                        }
                        else
                        {
                            actionSystem.StartAction(OnScreenAction);
                        }

                        break;
                    }
                    case GeckoAnimationStateEnum.OffScreenState:
                    {
                        currentAnimationState = GeckoAnimationStateEnum.TransitionState;

                        actionSystem.StartAction(InAction);

                        break;
                    }
            }
        }
    }
}
