/*
 * Timeline command that sets a character's facing to a fixed alignment. It passes the chosen
 * character and alignment to CharacterSystem.SetCharacterAlignment, which saves the alignment and
 * also applies it to the live character when one is spawned.
 */
using ZalveTec.AI;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Characters/Align Character")]
    public class AlignCharacterCommand : CBCommand, CBComponent<CharacterSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        CBDatabaseRef character;

        [SerializeField]
        [CBEnumPopup(typeof(AgentAlignmentEnum))]
        AgentAlignmentEnum alignment;

        CharacterSystem characterSystem;

        public void RegisterSystem(CharacterSystem characterSystem)
        {
            this.characterSystem = characterSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            // no references to resolve
        }

        public override void StartExecution()
        {
            // Looks the system up through SystemManager when RegisterSystem was never called for
            // this instance.
            if (characterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
            }

            characterSystem.SetCharacterAlignment(character, alignment);
        }

        public override void SkipExecution()
        {
            // Skipping applies the same alignment at once, so the end state matches a full run.
            StartExecution();
        }
    }
}
