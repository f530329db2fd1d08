/*
 * Tells the CharacterSystem to stop a database character in one instant step; skipping does the
 * same. The system is cached per instance rather than shared.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Stop Character")]
  public class StopCharacterCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    [UnityEngine.SerializeField]
    private CBDatabaseRef character;
    private CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => this.characterSystem = characterSystem;

    public override void ResolveReferences(UnityEngine.IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      // Looked up on first start, and again if Unity reports the cached system destroyed.
      if ((UnityEngine.Object) this.characterSystem == (UnityEngine.Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      this.characterSystem.StopCharacter(this.character);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
