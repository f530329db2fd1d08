/*
 * Links a serialized action to the ActionSystem and forwards start, stop and skip requests to it.
 * The system reference is a static field shared by every link and fetched from SystemManager on
 * first use. The required variant throws when no action is linked, before anything is forwarded.
 */
using System;
using UnityEngine;
using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Stores a link to an action and can trigger it at anytime.
    /// </summary>
    [Serializable]
    public class CBActionLink : CBComponent<ActionSystem>
    {
        /// <summary>
        /// Static, so the first system registered by any link serves all links.
        /// </summary>
        private static ActionSystem actionSystem;

        [SerializeField]
        protected CBBaseAction linkedAction;

        public void RegisterSystem(ActionSystem actionSystem)
        {
            // Once a system is set, later registrations are ignored, even with a different
            // instance.
            if (CBActionLink.actionSystem == null)
            {
                CBActionLink.actionSystem = actionSystem;
            }
        }

        public CBBaseAction GetAction()
        {
            return this.linkedAction;
        }

        public virtual void StartAction()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            // A null linkedAction reaches ActionSystem.StartAction, which logs and returns false.
            actionSystem.StartAction(linkedAction);
        }

        public virtual void StopAction()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            actionSystem.StopAction(linkedAction);
        }

        public virtual void SkipAction()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            // The stop is only queued. The skip goes through ActionSystem.SkipAction, which starts
            // the action and skips it with force when that start is accepted.
            actionSystem.StopAction(linkedAction);
            actionSystem.SkipAction(linkedAction);
        }

        public virtual bool IsActive()
        {
            if (linkedAction != null)
            {
                return linkedAction.IsActive();
            }

            // With no linked action the link reports inactive.
            return false;
        }
    }

    /// <summary>
    /// Stores a link to an action and can trigger it at anytime. Asserts that the linked
    /// action is set as soon as an action-related function gets called. If no linked
    /// action is set a RequiredActionMissingException is thrown.
    /// </summary>
    [Serializable]
    public class CBRequiredActionLink : CBActionLink
    {
        public CBRequiredActionLink()
        {
        }

        public override void StartAction()
        {
            // The check runs before the base call, so an unset link never touches the action
            // system.
            if (linkedAction == null)
            {
                throw new RequiredActionMissingException();
            }
            base.StartAction();
        }

        public override void StopAction()
        {
            if (linkedAction == null)
            {
                throw new RequiredActionMissingException();
            }
            base.StopAction();
        }

        public override void SkipAction()
        {
            if (linkedAction == null)
            {
                throw new RequiredActionMissingException();
            }
            base.SkipAction();
        }

        public override bool IsActive()
        {
            if (linkedAction == null)
            {
                throw new RequiredActionMissingException();
            }

            return base.IsActive();
        }
    }
}
