/*
 * Places a character at a named position on a screen, both taken from the serialized
 * targetPosition, in one instant step; skipping does the same.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Set Character to Screen")]
  public class SetCharacterToScreenCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    [UnityEngine.SerializeField]
    private CBDatabaseRef character;
    [UnityEngine.SerializeField]
    private ScreenPositionRef targetPosition;
    /// <summary>
    /// Cached per instance, not static, so each instance looks the system up on its first start.
    /// </summary>
    private CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => this.characterSystem = characterSystem;

    public override void ResolveReferences(UnityEngine.IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      // The cast to UnityEngine.Object makes a destroyed system compare equal to null too.
      if ((UnityEngine.Object) this.characterSystem == (UnityEngine.Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      this.characterSystem.SetCharacterToScene(this.character, this.targetPosition.ScreenRef, this.targetPosition.PositionName);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
