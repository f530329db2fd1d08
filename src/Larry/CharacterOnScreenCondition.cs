/*
 * Condition that is true while a chosen character is on a chosen screen, as answered by the
 * character system. The system reference is static and shared, and GetValue fetches it from
 * SystemManager on first use if none was registered.
 */
using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Systems;

using ZalveTec.Databases;

namespace ZalveTec.Larry
{
    [CBConditionName("Larry/Characters/Character is on Screen")]
    public class CharacterOnScreenCondition : CBCondition, CBComponent<CharacterSystem>
    {
        #region Private properties

        /// <summary>
        /// Both fields are database keys passed unchanged to the character system.
        /// </summary>
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        private CBDatabaseRef character;

        [SerializeField]
        [CBDatabaseRefType(typeof(ScreenInfoDatabase))]
        private CBDatabaseRef screen;

        #endregion

        #region static system reference        

        static CharacterSystem characterSystem = null;

        #endregion

        #region CBComponent implementation

        public void RegisterSystem(CharacterSystem characterSystem)
        {
            CharacterOnScreenCondition.characterSystem = characterSystem;
        }

        public override bool GetValue()
        {
            if( characterSystem == null)
            {
                RegisterSystem( SystemManager.GetSystem<CharacterSystem>() );
            }

            return characterSystem.IsCharacterOnScreen(character, screen);
        }

        #endregion
    }

}
