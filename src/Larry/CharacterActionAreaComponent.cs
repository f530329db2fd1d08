/*
 * Starts one configured action when the configured character enters an area and another action
 * when that character leaves. Calls for any other character are ignored.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Actions;

namespace ZalveTec.Larry
{
    public class CharacterActionAreaComponent : ACharacterAreaComponent
    {
        [Header("Config")]

        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        private CBDatabaseRef characterRef;

        [Header("Actions")]

        [SerializeField]
        private CBActionLink enterAction;

        [SerializeField]
        private CBActionLink exitAction;

        public override void Enter(CBDatabaseRef characterRef)
        {
            // Characters are matched by their KeyId string, not by reference identity. Any ref
            // that carries the same key as the configured one triggers the action.
            if (this.characterRef.KeyId == characterRef.KeyId)
            {
                enterAction.StartAction();
            }
        }

        public override void Exit(CBDatabaseRef characterRef)
        {
            if (this.characterRef.KeyId == characterRef.KeyId)
            {
                exitAction.StartAction();
            }
        }
    }
}
