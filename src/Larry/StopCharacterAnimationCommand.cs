/*
 * Stops a character's outfit animation, and skipping does the same stop. IsDone reports done once
 * the animation is no longer playing.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Stop character animation")]
  public class StopCharacterAnimationCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private CharacterOutfitAnimationReference animation;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => StopCharacterAnimationCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    /// <summary>
    /// Uses the static system without a lookup, so it relies on StartExecution having run first.
    /// </summary>
    public override bool IsDone() => !StopCharacterAnimationCommand.characterSystem.IsCharacterAnimationPlaying(this.character, this.animation);

    public override void StartExecution()
    {
      // Shared static cache, fetched only when it is missing or destroyed.
      if ((Object) StopCharacterAnimationCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      StopCharacterAnimationCommand.characterSystem.StopCharacterAnimation(this.character, this.animation);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
