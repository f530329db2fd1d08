/*
 * Holds a sequence until a database character is no longer moving, for example after a non-waiting
 * move to a waypoint. Wait always returns true, so IsDone decides, and it fetches the per-instance
 * system itself.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Wait until Character stops")]
  public class WaitUntilCharacterStopsCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    [UnityEngine.SerializeField]
    private CBDatabaseRef character;
    private CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => this.characterSystem = characterSystem;

    public override void ResolveReferences(UnityEngine.IExposedPropertyTable resolver)
    {
    }

    public override bool Wait() => true;

    public override bool IsDone()
    {
      if ((UnityEngine.Object) this.characterSystem == (UnityEngine.Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      // Done immediately when the character is already still.
      return !this.characterSystem.IsCharacterMoving(this.character);
    }
  }
}
