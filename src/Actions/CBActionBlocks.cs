using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Entry on an interpreter's block stack, one per open If. The top entry decides whether
    /// statements run.
    /// </summary>
    public abstract class CBBaseActionBlock
    {
        public abstract void SwitchToElsePart();

        public abstract bool ExecuteStatements();
    }

    /// <summary>
    /// A CBInactiveActionBlock is used to determine if a certain block of statements
    /// need NOT be executed.
    /// </summary>
    public class CBInactiveActionBlock : CBBaseActionBlock
    {
        public CBInactiveActionBlock()
        {
        }

        /// <summary>
        /// An Else inside a skipped branch must not enable anything, so switching has no effect.
        /// </summary>
        public override void SwitchToElsePart()
        {

        }

        /// <summary>
        /// Always false, so everything nested under a skipped branch is skipped, including both
        /// branches of inner Ifs.
        /// </summary>
        public override bool ExecuteStatements()
        {
            return false;
        }
    }
}
