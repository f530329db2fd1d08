/*
 * Drives a glass case skeleton's track 0 from a case-broken bool expression and exposed methods.
 * Start loops the broken idle animation only if the expression is already true, and otherwise
 * leaves the skeleton unchanged. PlayBreakingAnimation plays the breaking clip once as a coroutine
 * that ends on completion. SetCaseBrokenState switches to the looping broken idle.
 */
using ZalveTec.Expressions;
using ZalveTec.References;
using ZalveTec.Systems;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class StripHipsterBar_GlassShowCaseAnimationController : MonoBehaviour {

    [SerializeField]
    private SkeletonAnimation caseSkeletonAnimation;

    [SerializeField]
    private CBBoolExpressionData caseBrokenExpressionData;

    [Header("Animations")]
    [SerializeField, SpineAnimation(dataField = "caseSkeletonAnimation")]
    private string glassBrokenAnimation;

    [SerializeField, SpineAnimation(dataField = "caseSkeletonAnimation")]
    private string breakingAnimation;

    /// <summary>
    /// Public and static, so all instances share it; Start fetches it from SystemManager only when
    /// nothing has been registered.
    /// </summary>
    public static ExpressionSystem expressionSystem;

    public void RegisterSystem(ExpressionSystem expressionSystem)
    {
        StripHipsterBar_GlassShowCaseAnimationController.expressionSystem = expressionSystem;
    }

    void Start()
    {
        if (expressionSystem == null)
            RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());

        if (expressionSystem.Evaluate(caseBrokenExpressionData))
            PlayBrokenIdleAnimation();
    }

    [ExposeMethod]
    public void SetCaseBrokenState()
    {
        PlayBrokenIdleAnimation();
    }

    [ExposeMethod]
    public IEnumerator PlayBreakingAnimation()
    {
        TrackEntry entry = caseSkeletonAnimation.AnimationState.SetAnimation(0, breakingAnimation, false);
        // The breaking clip is set with loop false, so this waits one frame at a time until the
        // entry completes.
        while(!entry.IsComplete)
            yield return null;
    }

    private void PlayBrokenIdleAnimation()
    {
        // Loops the broken animation on track 0, replacing whatever clip was playing there,
        // including an unfinished breaking clip.
        caseSkeletonAnimation.AnimationState.SetAnimation(0, glassBrokenAnimation, true);
    }
}
