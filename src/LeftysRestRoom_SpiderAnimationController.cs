/*
 * Plays random spider Spine animations on a timer. Each time the timer passes pauseBetweenCycles,
 * a coroutine waits one second. It then plays the legs or pincers clip with probability chance, or
 * else the looping idle clip. chance starts at 0.1 and grows by 0.1 after every idle cycle, so
 * one-shot clips become more likely the longer the spider idles.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
 
public class LeftysRestRoom_SpiderAnimationController : MonoBehaviour
{
	[SerializeField] SkeletonAnimation spiderSkeletonAnimation = null;

	[Header("Animations")]
	[SerializeField, SpineAnimation(dataField: "spiderSkeletonAnimation")] string spiderIdleAnimation = default;
	[SerializeField, SpineAnimation(dataField: "spiderSkeletonAnimation")] string spiderLegsAnimation = default;
	[SerializeField, SpineAnimation(dataField: "spiderSkeletonAnimation")] string spiderPincersAnimation = default;

	[SerializeField] float pauseBetweenCycles = default;

	float chance = default;
	int animationsToPlay = default;
	float timer = default;
	
	void Start()
	{
		timer = 0.0f;
		chance = 0.1f;
	}

	void Update()
	{
		if (timer > pauseBetweenCycles) 
		{
			StartCoroutine(PlayRandomAnimations());
			timer = 0.0f;
		}

		timer += Time.deltaTime;
	}

	IEnumerator PlayRandomAnimations() 
	{
		animationsToPlay = Random.Range(1, 4);
		yield return new WaitForSeconds(1.0f);

		if(Random.value < chance) 
		{
			// Once the chance roll passes, legs and pincers are equally likely: with chance at
			// 0.3, each has about a 0.15 probability per cycle.
			if(Random.value < 0.5f) 
			{
				PlayLegsAnimation();
			}
			else 
			{
				PlayPincersAnimation();
			}
		}
		else 
		{
			PlayIdleAnimation();
			chance += 0.1f;
		}
	}

	void PlayIdleAnimation() 
	{
		ClearIdle();
		spiderSkeletonAnimation.AnimationState.SetAnimation(0, spiderIdleAnimation, true);
	}

	void PlayLegsAnimation() 
	{
		ClearIdle();
		spiderSkeletonAnimation.AnimationState.SetAnimation(0, spiderLegsAnimation, false);
	}

	void PlayPincersAnimation() 
	{
		ClearIdle();
		spiderSkeletonAnimation.AnimationState.SetAnimation(0, spiderPincersAnimation, false);
	}

	void ClearIdle() 
	{
		spiderSkeletonAnimation.AnimationState.ClearTrack(0);
	}
}
