/*
 * A boolean expression element that is true while a given character is on a given screen, as the
 * character system reports it. It subscribes to the system's screen-change event in Initialize and
 * unsubscribes in DeInitialize. When the tracked character changes screen, it marks its owning
 * expression dirty so that GetValue can be asked again.
 */
using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Nodes;

namespace ZalveTec.Larry {
    [CBExpressionMenuEntry("Larry/Character is on screen")]
    public class CharacterOnScreenElement : CBBoolElement, CBComponent<CharacterSystem> {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        private CBDatabaseRef character;
        [SerializeField]
        [CBDatabaseRefType(typeof(ScreenInfoDatabase))]
        private CBDatabaseRef screen;

        /// <summary>
        /// Static, so every instance shares one registered system; the first lookup through
        /// SystemManager serves all later instances.
        /// </summary>
        private static CharacterSystem characterSystem;

        public void RegisterSystem(CharacterSystem characterSystem) {
            CharacterOnScreenElement.characterSystem = characterSystem;
        }

        public override void Initialize() {
            if(characterSystem == null) {
                RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
            }
            characterSystem.CharacterScreenChangedEvent += onCharacterScreenChangedEvent;
        }

        public override void DeInitialize() {
            if(characterSystem == null) {
                RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
            }
            characterSystem.CharacterScreenChangedEvent -= onCharacterScreenChangedEvent;
        }

        public override bool GetValue() {
            if(characterSystem == null) {
                RegisterSystem(SystemManager.GetSystem<CharacterSystem>());
            }
            return characterSystem.IsCharacterOnScreen(character, screen);
        }

        /// <summary>
        /// Exposes the element itself as the node's output.
        /// </summary>
        [CBNodeOutput]
        public CBBoolElement Output() {
            return this;
        }

        #region Listeners

        /// <summary>
        /// Compares only the character key and ignores the event's screen, so any screen change of
        /// the tracked character dirties the expression, even one that leaves the result unchanged.
        /// </summary>
        private void onCharacterScreenChangedEvent(CBDatabaseRef characterRef, CBDatabaseRef screenRef) {
            if(character.KeyId == characterRef.KeyId) {
                expr.SetExpressionDirty();
            }
        }

        #endregion
    }
}
