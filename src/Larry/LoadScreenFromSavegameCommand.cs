/*
 * Reloads the screen that the screen system reports as current, optionally after a fade out.
 * StartExecution needs only the fade system, so it resolves just that one. FinishExecution and
 * SkipExecution resolve both systems, force an instant fade out in the active fade colour and call
 * LoadScreen for the current screen. Unlike ChangeScreenCommand, it moves no character and marks
 * no screen visited.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.Fade;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Screens/Load Screen from Savegame")]
    public class LoadScreenFromSavegameCommand : CBCommand, 
	CBComponent<ScreenSystem>, CBComponent<FadeSystem>
	{
		[SerializeField]
		private bool fadeOutOnScreenChange = true;

		private IEnumerator fadeOperation;

		private static ScreenSystem screenSystem;
		private static FadeSystem fadeSystem;

		public void RegisterSystem(ScreenSystem screenSystem)
		{
			LoadScreenFromSavegameCommand.screenSystem = screenSystem;
		}

		public void RegisterSystem(FadeSystem fadeSystem)
		{
			LoadScreenFromSavegameCommand.fadeSystem = fadeSystem;
		}

		public override bool Wait()
		{
			return fadeOutOnScreenChange;
		}

		public override bool IsDone()
		{
            return !fadeSystem.IsFading();
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		/// <summary>
		/// screenSystem may still be null here; FinishExecution is the first place that resolves
		/// it.
		/// </summary>
		public override void StartExecution()
		{
			if (fadeSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<FadeSystem>());
			}

			if (fadeOutOnScreenChange)
			{
				fadeSystem.StartFadeOperation(InOutEnum.Out, null, null);
			}
		}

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

			// The instant fade out covers the reload even when fadeOutOnScreenChange is false and
			// no earlier fade ran.
			fadeSystem.StartFadeOperation(InOutEnum.Out, FadeDurationConfig.Instant,
				new FadeColorConfig { OverrideColor = true, Color = fadeSystem.ActiveFadeColor });
			screenSystem.LoadScreen(
				screenSystem.GetCurrentScreen(), 
				string.Empty
			);
		}

		public override void SkipExecution()
		{
			FinishExecution();
		}
	}
}
