using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Base class for all commands that can be executed in an action
    /// </summary>
    public abstract class CBCommand : CBActionStatement
    {
		public sealed override CBStatementTypeEnum GetStatementType() { return CBStatementTypeEnum.Command; }

        /// <summary>
        /// Called before execution so commands can bind scene objects through the resolver.
        /// </summary>
        public abstract void ResolveReferences(IExposedPropertyTable resolver);
        
        /// <summary>
        /// The default reports finished at once; commands that wait override this together with
        /// Wait.
        /// </summary>
        public virtual bool IsDone() { return true; }

		public virtual bool Wait() { return false; }
        
        public virtual void StartExecution() { }
        public virtual void FinishExecution() { }
        /// <summary>
        /// The default skip does nothing, so a command that is skipped has none of its effects.
        /// </summary>
        public virtual void SkipExecution() { }
        public virtual void UpdateCommand() { }
    }
}
