/*
 * Drives a Spine skeleton on three animation tracks. Track 0 loops an idle animation for each
 * emotion, and track 1 layers a looping talk animation chosen by the current emotion. Track 2
 * plays the enter, exit and hidden animations. The emotion is remembered in currentEmotion, so a
 * talk animation started later matches the idle set earlier.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
	public class PiAnimator : MonoBehaviour
	{
		public enum PiEmotionsEnum
		{
			Neutral, Angry, Facepalm, Surprise,
		}

		[Header("References")]
		[SerializeField] private SkeletonGraphic graphic;

		[Header("Animations")]
		[SerializeField][SpineAnimation] private string waitNeutralAnimation;
		[SerializeField][SpineAnimation] private string waitAngryAnimation;
		[SerializeField][SpineAnimation] private string waitFacepalmAnimation;
		[SerializeField][SpineAnimation] private string waitSurpriseAnimation;

		[Space]
		[SerializeField][SpineAnimation] private string talkNeutralAnimation;
		[SerializeField][SpineAnimation] private string talkAngryAnimation;
		[SerializeField][SpineAnimation] private string talkFacepalmAnimation;
		[SerializeField][SpineAnimation] private string talkSurpriseAnimation;

		[Space]
		[SerializeField][SpineAnimation] private string enterAnimation;
		[SerializeField][SpineAnimation] private string exitAnimation;

		[Space]
		[SerializeField][SpineAnimation] private string hiddenAnimation;

		[Space]
		[SerializeField][ReadOnly] private PiEmotionsEnum currentEmotion = default(PiEmotionsEnum);

		private void Start()
		{
			// The character begins with the neutral idle on track 0 and the hidden animation on
			// track 2, until an enter animation replaces the hidden one.
			graphic.AnimationState.SetAnimation(0, waitNeutralAnimation, true);
			graphic.AnimationState.SetAnimation(2, hiddenAnimation, true);
		}

		public void SetEmotion(PiEmotionsEnum emotion)
		{
			// A repeated call with the same emotion is ignored, so the idle loop on track 0 is not
			// set again and restarted.
			if(currentEmotion != emotion)
			{
				currentEmotion = emotion;

				switch(currentEmotion)
				{
					case PiEmotionsEnum.Angry:
					{
						graphic.AnimationState.SetAnimation(0, waitAngryAnimation, true);
						break;
					}
					case PiEmotionsEnum.Facepalm:
					{
						graphic.AnimationState.SetAnimation(0, waitFacepalmAnimation, true);
						break;
					}
					case PiEmotionsEnum.Surprise:
					{
						graphic.AnimationState.SetAnimation(0, waitSurpriseAnimation, true);
						break;
					}
					// Neutral falls through to here.
					default:
					{
						graphic.AnimationState.SetAnimation(0, waitNeutralAnimation, true);
						break;
					}
				}
			}
		}
		
		public void StartEnterAnimation()
		{
			// Enter plays once. The empty animation queued with zero delay starts when enter ends
			// and clears track 2, leaving only tracks 0 and 1 to show.
			graphic.AnimationState.SetAnimation(2, enterAnimation, false);
			graphic.AnimationState.AddEmptyAnimation(2, 0f, 0f);
		}

		public void StartExitAnimation()
		{
			// Exit loops, but the hidden animation queued with zero delay takes over once the
			// first exit cycle completes, leaving track 2 on the hidden loop.
			graphic.AnimationState.SetAnimation(2, exitAnimation, true);
			graphic.AnimationState.AddAnimation(2, hiddenAnimation, true, 0f);
		}

		/// <summary>
		/// The TrackEntry of the talk loop on track 1 is returned so the caller can hold on to it.
		/// </summary>
		public TrackEntry StartTalkAnimation()
		{
			switch(currentEmotion)
			{
				case PiEmotionsEnum.Angry:
				{
					return graphic.AnimationState.SetAnimation(1, talkAngryAnimation, true);
				}
				case PiEmotionsEnum.Facepalm:
				{
					return graphic.AnimationState.SetAnimation(1, talkFacepalmAnimation, true);
				}
				case PiEmotionsEnum.Surprise:
				{
					return graphic.AnimationState.SetAnimation(1, talkSurpriseAnimation, true);
				}

				default:
				{
					return graphic.AnimationState.SetAnimation(1, talkNeutralAnimation, true);
				}
			}
		}

		public void StopTalkAnimation()
		{
			// Setting track 1 to empty with zero mix removes the talk layer at once, while the
			// idle on track 0 keeps playing.
			graphic.AnimationState.SetEmptyAnimation(1, 0f);
		}
	}
}
