/*
 * A MonoBehaviour action that runs a list of serialized statements through a CBActionInterpreter
 * and also serves as the exposed-property table those statements resolve against. OnStart builds
 * the interpreter once, subscribes to its cutscene events and re-initialises it. Process runs the
 * interpreter on each call and asks the ActionSystem to stop this action once Run returns false.
 * Cutscene start and end events are passed on to the system. The system reference is a static
 * shared by all CBAction instances and is looked up in Awake if none was registered.
 */
using UnityEngine;
using ZalveTec.References;
using UnityEngine.Assertions;
using ZalveTec.Systems;

namespace ZalveTec.Actions
{
    public class CBAction : CBBaseAction, CBComponent<ActionSystem>, IExposedPropertyTable
    {
        [SerializeField]
        private CBActionStatements actionStatements;

        [SerializeField]
        private BasicExposedPropertiesTable exposedProperties;

        /// <summary>
        /// Created on the first OnStart and reused across restarts, so the cutscene handlers are
        /// attached only once.
        /// </summary>
        private CBBaseActionInterpreter interpreter;
        /// <summary>
        /// Only OnStart and OnStop change this flag, so IsActive follows the start and stop calls,
        /// not the interpreter's progress.
        /// </summary>
        private bool isActive = false;

        private static ActionSystem actionSystem;

        public void RegisterSystem(ActionSystem system)
        {
            actionSystem = system;
        }

        private void Awake()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }
        }

        private void OnDestroy()
        {
            // Tells the system to stop this action when the component is destroyed.
            actionSystem.StopAction(this);
        }

        public override bool IsActive()
        {
            return isActive;
        }

        public override void Skip(bool force = false)
        {
            // Skip goes straight to the interpreter, which exists only after the first OnStart.
            interpreter.Skip(force);
        }

        public override void OnStart()
        {
            if(interpreter == null)
            {
                interpreter = new CBActionInterpreter(actionStatements.Statements, this);
                interpreter.CutsceneStartedEvent += onCutsceneStarted;
                interpreter.CutsceneEndedEvent += onCutsceneEnded;
            }

            isActive = true;
            // ReInit runs on every start, so a restarted action runs its statements from the
            // interpreter's reset state.
            interpreter.ReInit();
        }

        public override void OnStop()
        {
            isActive = false;
        }

        public override void Process()
        {
            // Run returning false means the statements are finished, and the action then stops
            // itself through the system.
            if(!interpreter.Run())
            {
                actionSystem.StopAction(this);
            }
        }

        private void onCutsceneStarted()
        {
            Debug.Log("[ACTIONS] Cutscene started");
            actionSystem.StartCutscene(this);
        }

        private void onCutsceneEnded()
        {
            Debug.Log("[ACTIONS] Cutscene ended");
            actionSystem.EndCutscene(this);
        }

        #region IExposedPropertyTable interface
        /// <summary>
        /// Property-table calls go to the serialized exposedProperties, so ExposedReference fields
        /// in the statements resolve against this action's own table.
        /// </summary>
        public void SetReferenceValue(PropertyName id, Object value)
        {
            exposedProperties.SetReferenceValue(id, value);
        }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            return exposedProperties.GetReferenceValue(id, out idValid);
        }

        public void ClearReferenceValue(PropertyName id)
        {
            exposedProperties.ClearReferenceValue(id);
        }
        #endregion
    }
}
