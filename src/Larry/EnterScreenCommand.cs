/*
 * Enters the current screen and optionally fades the view in. StartExecution calls EnterScreen
 * and, if fadeInOnScreenChange is set, starts a normal fade in that IsDone waits on.
 * FinishExecution then completes that fade instantly in the active fade colour. SkipExecution does
 * both steps at once: EnterScreen plus the instant fade in.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.Fade;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Screens/Enter Screen")]
	public class EnterScreenCommand : CBCommand, CBComponent<ScreenSystem>
	{
		[SerializeField]
		private bool fadeInOnScreenChange = true;

		private IEnumerator fadeOperation;

		/// <summary>
		/// Static, so these are shared by all instances; each entry point resolves them from
		/// SystemManager only when they are still null.
		/// </summary>
		private static ScreenSystem screenSystem;
		private static FadeSystem fadeSystem;

		/// <summary>
		/// Built once and reused by every instant fade in this command starts.
		/// </summary>
		private static readonly FadeDurationConfig InstantDurationConf = new FadeDurationConfig(true, 0f);

		public void RegisterSystem(ScreenSystem screenSystem)
		{
			EnterScreenCommand.screenSystem = screenSystem;
		}

		public void RegisterSystem(FadeSystem fadeSystem)
		{
			EnterScreenCommand.fadeSystem = fadeSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override bool Wait()
		{
			return fadeInOnScreenChange;
		}

		public override bool IsDone()
		{
            return !fadeSystem.IsFading();
		}

		public override void StartExecution()
		{
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}

			if (fadeSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<FadeSystem>());
			}

			screenSystem.EnterScreen();
			if (fadeInOnScreenChange)
			{
				fadeSystem.StartFadeOperation(InOutEnum.In, null, null);
			}
		}

		/// <summary>
		/// Does not call EnterScreen again, because StartExecution already did; it only snaps the
		/// fade in to its end.
		/// </summary>
		public override void FinishExecution()
		{
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}

			if (fadeSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<FadeSystem>());
			}

			if (fadeInOnScreenChange)
			{
				fadeSystem.StartFadeOperation(InOutEnum.In, EnterScreenCommand.InstantDurationConf,
					new FadeColorConfig { OverrideColor = true, Color = fadeSystem.ActiveFadeColor });
			}
		}

        /// <summary>
        /// Repeats StartExecution's EnterScreen call but uses the instant fade, so the screen is
        /// entered and fully faded in without any wait.
        /// </summary>
        public override void SkipExecution()
		{
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}

			if (fadeSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<FadeSystem>());
			}

			screenSystem.EnterScreen();
			if (fadeInOnScreenChange)
			{
				fadeSystem.StartFadeOperation(InOutEnum.In, EnterScreenCommand.InstantDurationConf,
					new FadeColorConfig { OverrideColor = true, Color = fadeSystem.ActiveFadeColor });
			}
		}
	}
}
