/*
 * Unfreezes the scale of a database character in one instant step; skipping does the same, and no
 * scene references are needed.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Unfreeze Character Scale")]
  public class UnfreezeCharacterScaleCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    /// <summary>
    /// Shared by all instances. StartExecution fills it from SystemManager when it is missing or
    /// the Unity object was destroyed.
    /// </summary>
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => UnfreezeCharacterScaleCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      if ((Object) UnfreezeCharacterScaleCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      UnfreezeCharacterScaleCommand.characterSystem.UnfreezeScale(this.character);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
