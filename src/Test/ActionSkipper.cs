/*
 * On release of the Escape key, tells a shared ActionSystem to skip its actions. The system sits
 * in a static field, so every ActionSkipper uses the same one.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Test {
    public class ActionSkipper : MonoBehaviour, CBComponent<ActionSystem> {
        private static ActionSystem actionSystem;

        #region MonoBehaviour
        /// <summary>
        /// Only the first instance to wake with no system stored fetches one from SystemManager.
        /// Later instances reuse the stored system.
        /// </summary>
        private void Awake() {
            if (actionSystem == null)
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
        }

        private void Update() {
            if (UnityEngine.Input.GetKeyUp(KeyCode.Escape)) {
                actionSystem.SkipActions();
            }
        }
        #endregion

        /// <summary>
        /// Writes the static field, so a call on any instance replaces the system for all
        /// instances.
        /// </summary>
        public void RegisterSystem(ActionSystem actionSystem) {
            ActionSkipper.actionSystem = actionSystem;
        }
    }
}
