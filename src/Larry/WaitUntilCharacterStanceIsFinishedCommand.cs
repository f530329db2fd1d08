/*
 * Holds a sequence until a character's stance transition is no longer playing, without starting
 * one itself. Because Wait always returns true, IsDone alone ends the step, so it does the lazy
 * lookup of the static CharacterSystem.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Wait until stance transition finished")]
  public class WaitUntilCharacterStanceIsFinishedCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private CharacterOutfitStanceReference stanceReference;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => WaitUntilCharacterStanceIsFinishedCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override bool Wait() => true;

    public override bool IsDone()
    {
      if ((Object) WaitUntilCharacterStanceIsFinishedCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      // Returns true at once if no transition for this stance is playing, so it can follow a step
      // that did not wait.
      return !WaitUntilCharacterStanceIsFinishedCommand.characterSystem.IsCharacterStanceTransitionPlaying(this.character, this.stanceReference);
    }
  }
}
