/*
 * Statement command that sets UnterSystem's enabled state to whichever EnableStateEnum value is
 * chosen in the inspector, looking the system up through SystemManager on first use.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Utils;


namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Unter/Enable Unter")]
	public class UnlockUnterCommand : CBCommand, CBComponent<UnterSystem>
    {
        [SerializeField]
        private EnableStateEnum state;

        private static UnterSystem unterSystem;
        public void RegisterSystem(UnterSystem System)
        {
            unterSystem = System;
        }

        /// <summary>
        /// There is nothing to resolve, because the command holds no exposed references.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            if (unterSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<UnterSystem>());
            }

			unterSystem.SetEnabledState(state);
        }

        /// <summary>
        /// Skipping applies the same state change, so the end result matches a full run.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
    }
} // End of Namespace
