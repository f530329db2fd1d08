/*
 * Timeline command that turns a character toward a scene Transform. ResolveReferences turns the
 * exposed reference into resolvedPoint, and StartExecution passes that point's world position to
 * CharacterSystem.AlignCharacterToPoint. ResolveReferences must run before StartExecution, because
 * resolvedPoint is only set there.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Characters/Align Character To Point")]
    public class AlignCharacterToPointCommand : CBCommand, CBComponent<CharacterSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        CBDatabaseRef character;

        [SerializeField]
        ExposedReference<Transform> point;

        Transform resolvedPoint;
        /// <summary>
        /// Static, so one registered CharacterSystem is shared by every instance of this command.
        /// </summary>
        static CharacterSystem characterSystem;

        public void RegisterSystem(CharacterSystem characterSystem)
        {
            AlignCharacterToPointCommand.characterSystem = characterSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedPoint = point.Resolve(resolver);
        }

        public override void StartExecution()
        {
            if (characterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
            }

            characterSystem.AlignCharacterToPoint(character, resolvedPoint.position);
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
