/*
 * Applies a visibility state to a database character in one instant step; skipping applies it the
 * same way. The system is cached per instance and fetched on first start when it is missing or
 * destroyed.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Set Character Visibility")]
  public class SetCharacterVisibilityCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    [UnityEngine.SerializeField]
    private CBDatabaseRef character;
    [UnityEngine.SerializeField]
    private VisibilityStateEnum visibility;
    private CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => this.characterSystem = characterSystem;

    public override void ResolveReferences(UnityEngine.IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      if ((UnityEngine.Object) this.characterSystem == (UnityEngine.Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      // The serialized enum value is passed through unchanged; what each state does is left to the
      // CharacterSystem.
      this.characterSystem.SetCharacterVisibility(this.character, this.visibility);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
