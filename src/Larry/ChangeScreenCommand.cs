/*
 * Moves the main character and the game to another screen, optionally fading out first.
 * StartExecution resolves the three systems through SystemManager if they are missing, then starts
 * a normal fade out when fadeOutOnScreenChange is set. IsDone reports the command done only once
 * the fade system stops fading. FinishExecution, which skipping also uses, forces an instant fade
 * out, places the main character at the configured position on the target screen, marks the
 * current screen visited and loads the target.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.Fade;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Screens/Change Screen")]
	public class ChangeScreenCommand : CBCommand, 
	CBComponent<ScreenSystem>, CBComponent<CharacterSystem>, CBComponent<FadeSystem>
	{
		[SerializeField]
		private ScreenChangeInfo screenChangeInfo = null;
		[SerializeField]
		private bool fadeOutOnScreenChange = true;

		private IEnumerator fadeOperation;

		/// <summary>
		/// Static, so one resolved system is shared by every instance of this command; any
		/// RegisterSystem call replaces it for all of them.
		/// </summary>
		private static ScreenSystem screenSystem;
		private static CharacterSystem characterSystem;
		private static FadeSystem fadeSystem;

		public void RegisterSystem(ScreenSystem screenSystem)
		{
			ChangeScreenCommand.screenSystem = screenSystem;
		}

		public void RegisterSystem(CharacterSystem characterSystem)
		{
			ChangeScreenCommand.characterSystem = characterSystem;
		}

		public void RegisterSystem(FadeSystem fadeSystem)
		{
			ChangeScreenCommand.fadeSystem = fadeSystem;
		}

		/// <summary>
		/// Returns only the flag; when it is false, StartExecution starts no fade.
		/// </summary>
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

		public override void StartExecution()
		{
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}

			if (characterSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
			}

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

			if (characterSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
			}

			if (fadeSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<FadeSystem>());
			}

			// Forces the fade out to its end in the current fade colour, so the character move and
			// screen load happen fully faded out even when StartExecution started no fade.
			fadeSystem.StartFadeOperation(InOutEnum.Out, FadeDurationConfig.Instant,
				new FadeColorConfig { OverrideColor = true, Color = fadeSystem.ActiveFadeColor });
			characterSystem.SetCharacterToScene(
				characterSystem.GetMainCharacter(), 
				screenChangeInfo.ScreenRef, 
				screenChangeInfo.PositionName
			);
			// GetCurrentScreen is read before LoadScreen runs, so the screen marked visited is the
			// one that was current before the switch.
			screenSystem.SetScreenVisited(screenSystem.GetCurrentScreen());
			screenSystem.LoadScreen(screenChangeInfo.ScreenRef, screenChangeInfo.ActionName);
		}

		public override void SkipExecution()
		{
			FinishExecution();
		}
	}
}
