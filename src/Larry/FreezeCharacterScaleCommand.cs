/*
 * Timeline command that freezes a character's scale through CharacterSystem.FreezeScale, passing
 * useScalemapValue and customValue straight through; skipping makes the same call. The call does
 * nothing when the character has no live instance on the current screen.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Characters/Freeze Character Scale")]
    public class FreezeCharacterScaleCommand : CBCommand, CBComponent<CharacterSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        CBDatabaseRef character;

        /// <summary>
        /// Only passed along; the character component's FreezeScale decides how it combines with
        /// useScalemapValue.
        /// </summary>
        [SerializeField]
        float customValue = 0.0f;

        [SerializeField]
        bool useScalemapValue = true;

        static CharacterSystem characterSystem;
        public void RegisterSystem(CharacterSystem characterSystem)
        {
            FreezeCharacterScaleCommand.characterSystem = characterSystem;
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

            characterSystem.FreezeScale(character, useScalemapValue, customValue);
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
