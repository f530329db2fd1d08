/*
 * Plays one non-looping Spine crawl clip on track 0 of the assigned skeleton and, as an exposed
 * coroutine, yields once per frame until that track entry reports completion, so whoever runs it
 * resumes only after the crawl ends.
 */
using System.Collections;
using ZalveTec.References;
using Spine;
using Spine.Unity;
using UnityEngine;

public class AssembleLab_LarryCrawlingController : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation larryCrawlingSkeletonAnimation;

    [Header("Animations")]
    [SerializeField, SpineAnimation(dataField = "larryCrawlingSkeletonAnimation")] private string crawlingAnimation;

    [ExposeMethod]
    public IEnumerator PlayCrawlingAnimation()
    {
        TrackEntry entry = larryCrawlingSkeletonAnimation.AnimationState.SetAnimation(0, crawlingAnimation, false);
        while (!entry.IsComplete)
        {
            yield return null;
        }
    }
}
