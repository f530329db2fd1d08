/*
 * Drives a stance transition for a character's outfit. Start begins it, IsDone polls whether it
 * still plays, finish stops it, and skip stops it immediately without ever starting it. The wait
 * flag decides whether the sequence holds on IsDone before finishing. Every entry point repeats
 * the lazy lookup, so none depends on another having run; the system lives in a static field
 * shared by all instances.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Set Character Stance")]
  public class SwitchCharacterStanceCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private CharacterOutfitStanceReference stance;
    [SerializeField]
    private bool wait;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => SwitchCharacterStanceCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override bool Wait() => this.wait;

    /// <summary>
    /// Example: with wait set, the step stays active until IsCharacterStanceTransitionPlaying
    /// returns false for this character and stance.
    /// </summary>
    public override bool IsDone()
    {
      if ((Object) SwitchCharacterStanceCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      return !SwitchCharacterStanceCommand.characterSystem.IsCharacterStanceTransitionPlaying(this.character, this.stance);
    }

    public override void StartExecution()
    {
      if ((Object) SwitchCharacterStanceCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SwitchCharacterStanceCommand.characterSystem.StartCharacterStanceTransition(this.character, this.stance);
    }

    public override void FinishExecution()
    {
      if ((Object) SwitchCharacterStanceCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SwitchCharacterStanceCommand.characterSystem.StopCharacterStanceTransition(this.character, this.stance);
    }

    /// <summary>
    /// Calls the immediate stop instead of the normal one used by FinishExecution.
    /// </summary>
    public override void SkipExecution()
    {
      if ((Object) SwitchCharacterStanceCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SwitchCharacterStanceCommand.characterSystem.StopCharacterStanceTransitionImmediate(this.character, this.stance);
    }
  }
}
