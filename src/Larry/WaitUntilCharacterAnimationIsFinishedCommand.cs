/*
 * Holds a sequence until a given outfit animation of a character is no longer playing; it starts
 * nothing itself. Wait always returns true, so progress rests entirely on IsDone. IsDone does the
 * lazy system lookup because there is no StartExecution override to do it.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Wait until character animation is finished")]
  public class WaitUntilCharacterAnimationIsFinishedCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private CharacterOutfitAnimationReference animation;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => WaitUntilCharacterAnimationIsFinishedCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override bool Wait() => true;

    public override bool IsDone()
    {
      if ((Object) WaitUntilCharacterAnimationIsFinishedCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      // Done as soon as the animation is not playing, including when it never started.
      return !WaitUntilCharacterAnimationIsFinishedCommand.characterSystem.IsCharacterAnimationPlaying(this.character, this.animation);
    }
  }
}
