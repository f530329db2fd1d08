/*
 * Makes a database character the main character in one instant step; skipping does the same, and
 * no scene references are involved.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Set Main Character")]
  public class SetMainCharacterCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    private CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => this.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      // The system is cached per instance; the Unity null check also fetches it again if it was
      // destroyed.
      if ((Object) this.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      this.characterSystem.SetMainCharacter(this.character);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
