/*
 * Plays an animation of a character's outfit and, when wait is set, holds the sequence until that
 * animation stops playing. The pair wait and runInfinitely decides cleanup: the animation is left
 * running only when wait is false and runInfinitely is true. The CharacterSystem is fetched lazily
 * into a static field shared by all instances.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Play character animation")]
  public class PlayCharacterAnimationCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private CharacterOutfitAnimationReference animation;
    [SerializeField]
    private bool wait;
    [SerializeField]
    [ConditionalReadOnly("wait", true)]
    private bool runInfinitely;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => PlayCharacterAnimationCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override bool Wait() => this.wait;

    /// <summary>
    /// Polls the static system without looking it up, so it relies on StartExecution having
    /// registered it first.
    /// </summary>
    public override bool IsDone() => !PlayCharacterAnimationCommand.characterSystem.IsCharacterAnimationPlaying(this.character, this.animation);

    public override void StartExecution()
    {
      if ((Object) PlayCharacterAnimationCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      PlayCharacterAnimationCommand.characterSystem.PlayCharacterAnimation(this.character, this.animation);
    }

    public override void FinishExecution()
    {
      if ((Object) PlayCharacterAnimationCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      // Example: with wait false and runInfinitely true, the stop is skipped and the loop keeps
      // playing. With wait true, it is stopped whatever runInfinitely says.
      if (this.wait || !this.runInfinitely)
        PlayCharacterAnimationCommand.characterSystem.StopCharacterAnimation(this.character, this.animation);
    }

    public override void SkipExecution()
    {
      if ((Object) PlayCharacterAnimationCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      // Skipping never starts the animation. It only cuts it off at once, except in the looping
      // case, which is left untouched.
      if (!this.wait && this.runInfinitely)
        return;
      PlayCharacterAnimationCommand.characterSystem.StopCharacterAnimationImmediate(this.character, this.animation);
    }
  }
}
