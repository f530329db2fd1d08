/*
 * Runs actions frame by frame and tracks which of them belong to a running cutscene. StartAction
 * and StopAction call the action's OnStart or OnStop at once but only queue the action. LateUpdate
 * then applies the stops before the starts to activeActions, and each later Update calls Process
 * on every non-null committed entry. Cutscene actions are collected by StartCutscene and pruned in
 * LateUpdate once they report inactive, and the ended event fires when none remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Handles the execution of all actions.
    /// </summary>
    [CBScriptOrder(-90)]
    [RequireComponent(typeof(SystemManager))]
    [DisallowMultipleComponent]
    public class ActionSystem : CBSystem
    {
        public delegate void CutsceneStartedDelegate();

        public delegate void CutsceneEndedDelegate();

        public delegate void StartedSkippingDelegate();

        public delegate void StoppedSkippingDelegate();

        [ReadOnly] [SerializeField] private bool cutsceneIsRunning;
        [ReadOnly] [SerializeField] private List<CBBaseAction> activeActions;
        [ReadOnly] [SerializeField] private List<CBBaseAction> activeCutscenesList;
        /// <summary>
        /// Number of activeActions entries that Update walks. It is refreshed only in LateUpdate
        /// when the list changed, so Update never sees a half-applied change.
        /// </summary>
        private int activeActionsCount;

        /// <summary>
        /// Actions whose OnStart already ran and that wait for LateUpdate to join activeActions. It
        /// is also used to reject a second start in the same frame.
        /// </summary>
        private List<CBBaseAction> startedActions;
        private List<CBBaseAction> stoppedActions;
        /// <summary>
        /// Scratch list reused by each LateUpdate pass to collect finished cutscene actions before
        /// they are removed from activeCutscenesList.
        /// </summary>
        private List<CBBaseAction> cutsceneToBeRemovedList;

        public event CutsceneStartedDelegate CutsceneStartedEvent;
        public event CutsceneEndedDelegate CutsceneEndedEvent;

        public event StartedSkippingDelegate StartedSkippingEvent;
        public event StoppedSkippingDelegate StoppedSkippingEvent;

        public void SkipActions()
        {
            if (StartedSkippingEvent != null)
            {
                StartedSkippingEvent();
            }
            // Only committed actions are reached here; an action started this frame is still in
            // startedActions and is not skipped.
            foreach (CBBaseAction action in activeActions)
            {
                if (action != null && action.IsActive())
                {
                    action.Skip();
                }
            }
            if (StoppedSkippingEvent != null)
            {
                StoppedSkippingEvent();
            }
        }


        public void SkipAction(CBBaseAction action)
        {
            // Skip(true) runs only when the start is accepted, so an action that is already active
            // or already queued to start is left untouched.
            if (StartAction(action))
            {
                action.Skip(true);
            }
        }


        public bool StartAction(CBBaseAction action)
        {
            if (action == null)
            {
                Debug.Log("trying to start empty action");
                return false;
            }

            if (action.IsActive())
            {
                Debug.Log(string.Format("can't start action {0} because it is already running.", action.name), action);
                return false;
            }

            // Without this check, a second StartAction in the same frame, before LateUpdate
            // commits the first, would call OnStart twice.
            if (startedActions.Contains(action))
            {
                Debug.Log(string.Format("can't start action {0} because it has already been started.", action.name), action);
                return false;
            }

            action.OnStart();

            startedActions.Add(action);
            
            return true;
        }

        public void StopAction(CBBaseAction action)
        {
            // Stopping a null, inactive or already queued action does nothing; removal from
            // activeActions happens in the next LateUpdate.
            if (action != null && action.IsActive() && !stoppedActions.Contains(action))
            {
                action.OnStop();
                stoppedActions.Add(action);
            }
        }

        public void StartCutscene(CBBaseAction action)
        {
            // List.Add keeps duplicates and each Remove drops a single occurrence, so an action
            // added twice must be removed twice before the cutscene ends.
            activeCutscenesList.Add(action);
            cutsceneIsRunning = true;

            if (CutsceneStartedEvent != null)
            {
                CutsceneStartedEvent();
            }
        }

        public void EndCutscene(CBBaseAction action)
        {
            activeCutscenesList.Remove(action);

            // The ended event fires whenever the list is empty after the removal, including when
            // the action was not in it.
            if (activeCutscenesList.Count == 0)
            {
                endCutscene();
            }
        }

        public bool IsCutsceneRunning()
        {
            return cutsceneIsRunning;
        }

        private void endCutscene()
        {
            cutsceneIsRunning = false;

            if (CutsceneEndedEvent != null)
            {
                CutsceneEndedEvent();
            }
        }


        #region Monobehaviour Methods

        private void Awake()
        {
            // All lists are created here, so calls made before Awake would meet null lists.
            this.activeActions = new List<CBBaseAction>();
            this.startedActions = new List<CBBaseAction>();
            this.stoppedActions = new List<CBBaseAction>();
            this.activeCutscenesList = new List<CBBaseAction>();
            this.cutsceneToBeRemovedList = new List<CBBaseAction>();

            this.activeActionsCount = 0;

            cutsceneIsRunning = false;
        }

        // Update is called once per frame
        private void Update()
        {
            //we do NOT modify activeActions here, but only in LateUpdate
            //this way changes to the actions list should only
            //affect the execution of actions per frame
            for (int i = 0; i < activeActionsCount; i++)
            {
                // Process may start or stop actions, but those calls only fill the queues, so the
                // indices stay valid for the whole loop.
                var action = activeActions[i];
                if (action != null)
                {
                    action.Process();
                }
            }
        }

        private void LateUpdate()
        {
            bool actionsHaveChanged = false;

            //stopping should come before starting, so sequences can chain
            //if this causes problems we might have to add more suspicion points

            int elementCount = stoppedActions.Count;
            for (int i = 0; i < elementCount; i++)
            {
                var action = stoppedActions[i];
                // A stopped action that was committed also leaves activeCutscenesList; one that
                // never got committed only drops out of the queue.
                bool removed = activeActions.Remove(action);
                if (removed)
                {
                    actionsHaveChanged = true;
                    activeCutscenesList.Remove(action);
                }
            }

            elementCount = startedActions.Count;

            for (int i = 0; i < elementCount; i++)
            {
                var action = startedActions[i];
                // The Contains check keeps an already committed action from appearing twice in
                // activeActions.
                if (!activeActions.Contains(action))
                {
                    activeActions.Add(action);
                    actionsHaveChanged = true;
                }
            }

            stoppedActions.Clear();
            startedActions.Clear();

            if (actionsHaveChanged)
            {
                activeActionsCount = activeActions.Count;
            }
            
            if (cutsceneIsRunning)
            {
                elementCount = activeCutscenesList.Count;

                // Reached when the stop loop above removed the last cutscene action; the cutscene
                // ends here without the pruning pass.
                if (elementCount == 0)
                {
                    endCutscene();
                    return;
                }

                //mark finished commands for deletion
                cutsceneToBeRemovedList.Clear();

                // Finished entries are gathered first and removed in a second loop, so removals
                // cannot shift the indexed scan.
                for (int i = 0; i < elementCount; i++)
                {
                    if (!activeCutscenesList[i].IsActive())
                    {
                        cutsceneToBeRemovedList.Add(activeCutscenesList[i]);
                    }
                }

                elementCount = cutsceneToBeRemovedList.Count;
                if (elementCount == 0)
                {
                    return;
                }

                // remove finished commands
                for (int i = 0; i < elementCount; i++)
                {
                    activeCutscenesList.Remove(cutsceneToBeRemovedList[i]);
                }

                // Example: with two cutscene actions of which one turned inactive, one removal
                // leaves Count 1, and the cutscene keeps running until the other finishes too.
                if (activeCutscenesList.Count == 0)
                {
                    endCutscene();
                }
            }
        }
        #endregion
    }
}
