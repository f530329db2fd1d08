/*
 * Command that loads another screen, optionally behind a fade. StartExecution fetches the fade and
 * screen systems if needed and starts a fade out when fadeOutOnScreenChange is set; Wait returns
 * that same flag, and IsDone turns true once the fade system stops fading. FinishExecution then
 * sets an instant fade out in the current fade color and asks the ScreenSystem to load the
 * requested screen with its named enter action.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Fade;
using ZalveTec.Systems;
using ZalveTec.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Screens/Show Screen")]
  public class ShowScreenCommand : CBCommand, CBComponent<ScreenSystem>
  {
    [SerializeField] private ScreenShowInfo screenShowInfo = default;
    [SerializeField] private bool fadeOutOnScreenChange = true;

    private IEnumerator fadeOperation = null;

    private static ScreenSystem screenSystem = null;
    /// <summary>
    /// Both system references are static, shared by all instances, and fetched from SystemManager
    /// the first time they are found unset.
    /// </summary>
    private static FadeSystem fadeSystem = null;

    public void RegisterSystem(ScreenSystem screenSystem)
    {
      ShowScreenCommand.screenSystem = screenSystem;
    }
    public void RegisterSystem(FadeSystem fadeSystem)
    {
      ShowScreenCommand.fadeSystem = fadeSystem;
    }

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override bool Wait()
    {
      return fadeOutOnScreenChange;
    }

    public override bool IsDone()
    {
      // Reads fadeSystem directly, so StartExecution or FinishExecution must have run before this
      // is asked.
      return !fadeSystem.IsFading();
    }

    public override void StartExecution()
    {
      if (fadeSystem == null)
      {
        RegisterSystem(SystemManager.GetSystem<FadeSystem>());
      }
      if (screenSystem == null)
      {
        RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
      }
      if (fadeOutOnScreenChange)
      {
        fadeSystem.StartFadeOperation(InOutEnum.Out);
      }
    }

    public override void FinishExecution()
    {
      // The lookups are repeated because SkipExecution reaches this method without StartExecution
      // having run.
      if (fadeSystem == null)
      {
        RegisterSystem(SystemManager.GetSystem<FadeSystem>());
      }
      if (screenSystem == null)
      {
        RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
      }
      // An instant fade out in the active fade color leaves the screen covered before loading,
      // even when no animated fade ran, as when fadeOutOnScreenChange is off or the command is
      // skipped.
      fadeSystem.StartFadeOperation(InOutEnum.Out, FadeDurationConfig.Instant, new FadeColorConfig { OverrideColor = true, Color = fadeSystem.ActiveFadeColor });
      screenSystem.LoadScreen(screenShowInfo.ScreenRef, screenShowInfo.ActionName);
    }

    public override void SkipExecution()
    {
      // Skipping goes straight to the instant cover and the screen load, with no animated fade
      // out.
      FinishExecution();
    }
  }
}
