/*
 * Timeline command that resets a character's emotion to the empty emotion reference through
 * CharacterSystem.ClearCharacterEmotion; skipping makes the same call. Unlike setting an emotion,
 * this change is not written to the savegame data. It has no effect when the character is not
 * currently spawned.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Characters/Clear Character Emo")]
    public class ClearCharacterEmotionCommand : CBCommand, CBComponent<CharacterSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        CBDatabaseRef character;

        /// <summary>
        /// Shared by all instances of this command; on first run it is looked up through
        /// SystemManager if it was never registered.
        /// </summary>
        static CharacterSystem characterSystem;

        public void RegisterSystem(CharacterSystem characterSystem)
        {
            ClearCharacterEmotionCommand.characterSystem = characterSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            // no references to resolve
        }

        public override void StartExecution()
        {
            if (characterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
            }

            characterSystem.ClearCharacterEmotion(character);
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
