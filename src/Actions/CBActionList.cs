/*
 * An action that, each time it is started, picks one of its linked actions in cycle, shuffle or
 * stop order and starts that action instead. The ordering object is built from actionListType on
 * the first Next call and kept afterwards, so changing the type later has no effect. IsActive and
 * Skip are passed to the most recently started linked action. This list's own Process and OnStop
 * do nothing.
 */
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Actions
{
    public class CBActionList : CBBaseAction, CBComponent<ActionSystem>
    {
        public CBActionListTypeEnum actionListType;
        public CBBaseAction[] LinkedActions;
        /// <summary>
        /// Source of indices into LinkedActions, sized to the array's length when it is created.
        /// </summary>
        private BaseIntList internalList;
        private CBBaseAction currentAction;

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

        private void Start()
        {
            currentAction = null;
        }

        public override bool IsActive()
        {
            // Active only while the chosen linked action runs; before the first start
            // currentAction is null and this returns false.
            return currentAction != null && currentAction.IsActive();
        }

        public override void Skip(bool force = false)
        {
            if (currentAction != null)
            {
                currentAction.Skip(force);
            }
        }

        private CBBaseAction Next()
        {
            if(internalList == null)
            {
                switch(actionListType)
                {
                    case CBActionListTypeEnum.Cycle:
                        internalList = new CyclicIntList(LinkedActions.Length);
                        break;

                    case CBActionListTypeEnum.Shuffle:
                        internalList = new ShuffledIntList(LinkedActions.Length);
                        break;

                    case CBActionListTypeEnum.Stop:
                        internalList = new StopIntList(LinkedActions.Length);
                        break;
                }
            }

            // The list yields an index into LinkedActions; for example, three linked actions give
            // a list built with length 3.
            int next = internalList.Next();
            return LinkedActions[next];
        }

        public override void OnStart()
        {
            CBBaseAction action = Next();
            // A null entry is not started, and currentAction keeps its earlier value.
            if(action != null)
            {
                currentAction = action;
                actionSystem.StartAction(currentAction);
            }
        }

        public override void OnStop()
        {
        }

        public override void Process()
        {

        }
    }
}
