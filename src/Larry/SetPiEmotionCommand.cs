/*
 * Command that asks PiSystem to broadcast the configured emotion. PiSystem does not store it, so
 * only listeners subscribed at that moment, such as an enabled PiView, react.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Pi/Set Pi Emotion")]
	public class SetPiEmotionCommand : CBCommand, CBComponent<PiSystem>
	{
		[SerializeField] private PiAnimator.PiEmotionsEnum emotion = default(PiAnimator.PiEmotionsEnum);
		private static PiSystem piSystem;

		public void RegisterSystem(PiSystem voiceOverSystem)
		{
			piSystem = voiceOverSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			return;
		}

		public override void StartExecution()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			piSystem.SetPiEmotionState(emotion);
		}

		/// <summary>
		/// Skipping still broadcasts the emotion, so the animator ends on the same idle as after a
		/// full run.
		/// </summary>
		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
