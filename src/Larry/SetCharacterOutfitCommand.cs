/*
 * Switches a character to an outfit, both chosen from their databases, as an instant command step
 * that skipping applies the same way. The two references are passed straight to the
 * CharacterSystem.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Set Character Outfit")]
  public class SetCharacterOutfitCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    [CBDatabaseRefType(typeof (CharacterOutfitDatabase))]
    private CBDatabaseRef outfit;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => SetCharacterOutfitCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      // The static system is shared by all instances and looked up only when it is missing or
      // destroyed.
      if ((Object) SetCharacterOutfitCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SetCharacterOutfitCommand.characterSystem.SetCharacterOutfit(this.character, this.outfit);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
