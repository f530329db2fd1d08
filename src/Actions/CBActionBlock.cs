using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// State of one open If: IfResult is the evaluated condition and Part says which branch is
    /// current.
    /// </summary>
    public class CBActionBlock : CBBaseActionBlock
    {
        public bool IfResult;
        public CBActionBlockPart Part;

        public CBActionBlock(bool ifresult, CBActionBlockPart part)
        {
            this.IfResult = ifresult;
            this.Part = part;
        }

        /// <summary>
        /// A new block always starts in the then part.
        /// </summary>
        public CBActionBlock(bool ifresult)
        {
            this.IfResult = ifresult;
            this.Part = CBActionBlockPart.ThenPart;
        }

        /// <summary>
        /// Calling this again keeps the block in the else part.
        /// </summary>
        public override void SwitchToElsePart()
        {
            Part = CBActionBlockPart.ElsePart;
        }

        /// <summary>
        /// Should the statements in the current block be executed?
        /// </summary>
        /// <returns><c>true</c>, if statements in the current block should be
        /// executed or <c>false</c> if not.</returns>
        public override bool ExecuteStatements()
        {
            // Any Part value other than then or else runs nothing.
            bool execute = false;
            switch (Part)
            {
                case CBActionBlockPart.ThenPart:
                    execute = IfResult;
                    break;
                case CBActionBlockPart.ElsePart:
                    execute = !IfResult;
                    break;
                default:
                    break;
            }
            return execute;
        }
    }
}
