/*
 * Sets an emotion from a character's outfit on a database character in one instant step. No scene
 * references are needed, so ResolveReferences does nothing, and skipping applies the emotion the
 * same way.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Characters/Set Character Emo")]
  public class SetCharacterEmotionCommand : CBCommand, CBComponent<CharacterSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof (CharactersDatabase))]
    private CBDatabaseRef character;
    [SerializeField]
    private CharacterOutfitEmotionReference emotion;
    private static CharacterSystem characterSystem;

    public void RegisterSystem(CharacterSystem characterSystem) => SetCharacterEmotionCommand.characterSystem = characterSystem;

    public override void ResolveReferences(IExposedPropertyTable resolver)
    {
    }

    public override void StartExecution()
    {
      // Lazily fetches the CharacterSystem into a static field shared by all instances of this
      // command. Unity's null check also catches a destroyed system.
      if ((Object) SetCharacterEmotionCommand.characterSystem == (Object) null)
        this.RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
      SetCharacterEmotionCommand.characterSystem.SetCharacterEmotion(this.character, this.emotion);
    }

    public override void SkipExecution() => this.StartExecution();
  }
}
