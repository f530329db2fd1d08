/*
 * Switches to the screen that the CharacterSystem reports for a character, optionally fading out
 * first. With fadeOutOnScreenChange set, StartExecution begins a fade out and the step waits until
 * the FadeSystem stops fading. FinishExecution then snaps the fade to fully out in the active
 * color and loads the screen. Without the flag nothing happens until FinishExecution, which does
 * the switch at once. Three systems are cached in static fields shared by all instances and
 * fetched lazily.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Fade;
using ZalveTec.Systems;
using ZalveTec.Utils;
using System.Collections;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Show Screen of Character")]
  public class ShowScreenOfCharacterCommand : CBCommand, CBComponent<ScreenSystem>, CBComponent<CharacterSystem>, CBComponent<FadeSystem>
  {
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    [SerializeField]
    private CBDatabaseRef character;
    [SerializeField]
    private bool fadeOutOnScreenChange = true;
    private IEnumerator fadeOperation;
    private static ScreenSystem screenSystem;
    private static CharacterSystem characterSystem;
    private static FadeSystem fadeSystem;

    public void RegisterSystem(ScreenSystem screenSystem) => ShowScreenOfCharacterCommand.screenSystem = screenSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => ShowScreenOfCharacterCommand.characterSystem = characterSystem;

    public void RegisterSystem(FadeSystem fadeSystem) => ShowScreenOfCharacterCommand.fadeSystem = fadeSystem;

    /// <summary>
    /// Returns the flag itself, so waiting is tied to whether StartExecution started a fade.
    /// </summary>
    public override bool Wait() => this.fadeOutOnScreenChange;

    /// <summary>
    /// Polls the static fadeSystem, which StartExecution sets before any fade starts.
    /// </summary>
    public override bool IsDone() => !ShowScreenOfCharacterCommand.fadeSystem.IsFading();

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      if ((Object) ShowScreenOfCharacterCommand.screenSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
      if ((Object) ShowScreenOfCharacterCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      if ((Object) ShowScreenOfCharacterCommand.fadeSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<FadeSystem>());
      if (!this.fadeOutOnScreenChange)
        return;
      ShowScreenOfCharacterCommand.fadeSystem.StartFadeOperation(InOutEnum.Out);
    }

    public override void FinishExecution()
    {
      if ((Object) ShowScreenOfCharacterCommand.screenSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
      if ((Object) ShowScreenOfCharacterCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      if ((Object) ShowScreenOfCharacterCommand.fadeSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<FadeSystem>());
      // Forces a fully faded-out state at once, reusing ActiveFadeColor so the cover keeps its
      // current color. When the step is skipped, this is the only fade that happens.
      ShowScreenOfCharacterCommand.fadeSystem.StartFadeOperation(InOutEnum.Out, FadeDurationConfig.Instant, new FadeColorConfig()
      {
        OverrideColor = true,
        Color = ShowScreenOfCharacterCommand.fadeSystem.ActiveFadeColor
      });
      // The screen is loaded only after the cover is set.
      ShowScreenOfCharacterCommand.screenSystem.LoadScreen(ShowScreenOfCharacterCommand.characterSystem.GetScreenOfCharacter(this.character));
    }

    public override void SkipExecution() => this.FinishExecution();
  }
}
