/*
 * Reparents a database character under a Transform taken from the scene, as one instant command
 * step; skipping does the same parenting. ResolveReferences must run before StartExecution, or
 * resolvedTarget is still null when it is passed on.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Parent Character To")]
  public class ParentCharacterToCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private ExposedReference<Transform> target;
    private Transform resolvedTarget;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => ParentCharacterToCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver) => this.resolvedTarget = this.target.Resolve(resolver);

    public override void StartExecution()
    {
      // The system is cached in a static field shared by all instances of this command. The cast
      // makes Unity's equality treat a destroyed system as missing, so it is looked up again.
      if ((Object) ParentCharacterToCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      ParentCharacterToCommand.characterSystem.SetParentTransformOfCharacter(this.character, this.resolvedTarget);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
