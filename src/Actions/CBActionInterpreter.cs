/*
 * Interprets a list of statements, starting commands and keeping the ones that are not done in
 * activeCommandsList until they report done. Each Run processes statements from nextIndex until
 * one sets the waiting flag or fails, then updates every active command and finishes the done ones
 * in a separate pass. If, Else and EndIf push, flip and pop blocks on blockStack, and statements
 * in an inactive block are passed over. Cutscene statements toggle the cutscene flags and raise
 * the base class events. Skip switches to skip mode, in which later commands are skipped instead
 * of started until an EndCutscene statement restores normal execution.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Stores the action carried out by a statement, or state of commands.
    /// </summary>
    public class CBActionInterpreter : CBBaseActionInterpreter
    {
        private List<CBActionStatement> actionStatements;
        /// <summary>
        /// Handed to each command's ResolveReferences right before the command is started or
        /// skipped.
        /// </summary>
        private IExposedPropertyTable resolver;

        // Runtime variables
        private Stack<CBBaseActionBlock> blockStack;
        private List<CBCommand> activeCommandsList;
        private List<CBCommand> finishedCommandsList;

        /// <summary>
        /// Index of the first statement not yet processed. Once every statement has been read it
        /// can exceed the statement count by one.
        /// </summary>
        private int nextIndex;

        /// <summary>
        /// Set when a started command that is not done asks to be waited for. In execute mode it
        /// halts statement processing until updateCommands sees a waiting command finish.
        /// </summary>
        private bool isWaiting;
        private bool isCutscene;
        private bool isSkippable;
        private CBActionExecutionModeEnum executionMode;

        public CBActionInterpreter(List<CBActionStatement> actionStatements, IExposedPropertyTable resolver)
        {
            this.actionStatements = actionStatements;
            this.resolver = resolver;

            ReInit();
        }

        public override void Skip(bool force = false)
        {
            // A forced skip ignores the cutscene and skippable flags, so it also works outside a
            // skippable cutscene.
            if (force)
            {
                foreach (var command in activeCommandsList)
                {
                    command.ResolveReferences(resolver);
                    command.SkipExecution();
                }

                executionMode = CBActionExecutionModeEnum.Skip;

                Run(); // Check status of active commands ASAP
            }
            else if (executionMode == CBActionExecutionModeEnum.Execute && isCutscene && isSkippable)
            {
                foreach (var command in activeCommandsList)
                {
                    command.ResolveReferences(resolver);
                    command.SkipExecution();
                }

                executionMode = CBActionExecutionModeEnum.Skip;

                Run(); // Check status of active commands ASAP
            }
        }

        public override bool HasFinished()
        {
            // Both conditions are needed: all statements read and no command still running. A
            // script whose last command is still running keeps Run returning true.
            return nextIndex >= actionStatements.Count && activeCommandsList.Count == 0;
        }

        public override void ReInit()
        {
            if (activeCommandsList == null)
            {
                activeCommandsList = new List<CBCommand>();
            }

            if (finishedCommandsList == null)
            {
                finishedCommandsList = new List<CBCommand>();
            }

            if (blockStack == null)
            {
                blockStack = new Stack<CBBaseActionBlock>();
            }

            // isSkippable is left as is; it is only read together with isCutscene, which is
            // cleared here and set again with a fresh isSkippable.
            nextIndex = 0;

            isWaiting = false;
            isCutscene = false;
            executionMode = CBActionExecutionModeEnum.Execute;

            finishedCommandsList.Clear();
            activeCommandsList.Clear();
            blockStack.Clear();
        }

        public override bool Run()
        {
            // only start executing if this interpreters is not waiting for a command or
            // if we're in skip mode
            if (!isWaiting || executionMode == CBActionExecutionModeEnum.Skip)
            {
                // In skip mode statements are processed even while the waiting flag is set. The
                // loop still stops after one statement while the flag stays set.
                if (!processStatements())
                {
                    return false; // return early if we encountered an error
                }
            }

            updateCommands();
            finishCommands();

            return !HasFinished();
        }

        /// <summary>
        /// Update each command in the active commands list and add finished commands
        /// to the finished commands list.
        /// </summary>
        private void updateCommands()
        {
            foreach (var command in activeCommandsList)
            {
                command.UpdateCommand();

                // Done commands are only collected here, because removing them from
                // activeCommandsList inside this foreach would break the enumeration.
                if (command.IsDone())
                {
                    if (command.Wait())
                    {
                        // A finished waiting command lets statement processing resume on the next
                        // Run.
                        isWaiting = false;
                    }

                    finishedCommandsList.Add(command);
                }
            }
        }

        /// <summary>
        /// Finishes the commands in the finished commands list and removes them from the
        /// active commands list.
        /// </summary>
        private void finishCommands()
        {
            foreach (var command in finishedCommandsList)
            {
                command.FinishExecution();

                activeCommandsList.Remove(command);
            }

            finishedCommandsList.Clear();
        }

        private bool processStatements()
        {
            bool noError = true;
            int nextStatement = nextIndex;
            while (nextStatement < actionStatements.Count)
            {
                // execute next statement
                noError = processStatement(actionStatements[nextStatement]);
                // abort in case of error
                if (!noError)
                    break;
                // if one of the finished commands blocks further statement execution
                // break out and move to the next statement
                else if (isWaiting)
                    break;

                nextStatement++;
            }
            // Example: with five statements and a waiting command at index 1, the loop breaks at 1
            // and nextIndex becomes 2, so the waiting command is not run again. After an error at
            // index 3, nextIndex becomes 4, so the failing statement is passed over on the next
            // Run. After a full pass, nextIndex is Count plus one.
            nextIndex = nextStatement + 1;
            return noError;
        }

        private bool processStatement(CBActionStatement statement)
        {
            bool returnValue = false;

            // Turned-off statements succeed without effect, so they never open or close blocks.
            if (!statement.IsTurnedOff())
            {
                switch (statement.GetStatementType())
                {
                    case CBStatementTypeEnum.Command:
                        {
                            returnValue = processCommand(statement as CBCommand);
                            break;
                        }
                    case CBStatementTypeEnum.Comment:
                        {
                            returnValue = processComment();
                            break;
                        }
                    case CBStatementTypeEnum.Else:
                        {
                            returnValue = processElseStatement();
                            break;
                        }
                    case CBStatementTypeEnum.EndCutscene:
                        {
                            returnValue = processEndCutsceneStatement(statement as CBEndCutsceneStatement);
                            break;
                        }
                    case CBStatementTypeEnum.EndIf:
                        {
                            returnValue = processEndIfStatement();
                            break;
                        }
                    case CBStatementTypeEnum.If:
                        {
                            returnValue = processIfStatement(statement as CBIfStatement);
                            break;
                        }
                    case CBStatementTypeEnum.StartCutscene:
                        {
                            returnValue = processStartCutsceneStatement(statement as CBStartCutsceneStatement);
                            break;
                        }
                    // An unrecognised statement type leaves the result false, which
                    // processStatements treats as an error.
                    default:
                        {
                            break;
                        }
                }
            }
            else returnValue = true;

            return returnValue;
        }

        private bool currentBlockActive()
        {
            CBBaseActionBlock currentBlock = null;
            if (blockStack.Count != 0)
            {
                currentBlock = blockStack.Peek();
            }
            //if currentBlock is null than no "if" statement in this branch was encountered
            if (currentBlock == null)
                return true;

            // Example: inside If(false) the top block is a then part with a false result, so
            // commands are passed over until an Else flips it.
            return currentBlock.ExecuteStatements();
        }

        private bool processCommand(CBCommand cmd)
        {
            if (currentBlockActive())
            {
                switch (executionMode)
                {
                    case CBActionExecutionModeEnum.Execute:
                        cmd.ResolveReferences(resolver);
                        cmd.StartExecution();

                        // A command that is done right after starting is finished at once and
                        // never enters the active list or sets the waiting flag.
                        if (!cmd.IsDone())
                        {
                            activeCommandsList.Add(cmd);
                            isWaiting = cmd.Wait();
                        }
                        else
                        {
                            cmd.FinishExecution();
                        }
                        break;
                    // In skip mode commands are skipped instead of started and are not tracked
                    // afterwards.
                    case CBActionExecutionModeEnum.Skip:
                        cmd.ResolveReferences(resolver);
                        cmd.SkipExecution();
                        break;
                    default:
                        break;
                }
            }

            return true;
        }

        private bool processComment()
        {
            // comments are completely ignored!
            return true;
        }

        private bool processIfStatement(CBIfStatement ifStatement)
        {
            if (currentBlockActive())
            {
                blockStack.Push(new CBActionBlock(ifStatement.GetValue()));
            }
            else
            {
                // Inside an inactive branch a nested If still needs a stack entry so that its
                // EndIf pops the right level. The inactive block ignores Else, so neither nested
                // branch runs.
                blockStack.Push(new CBInactiveActionBlock());
            }
            return true;
        }

        private bool processElseStatement()
        {
            CBBaseActionBlock currentBlock = null;
            if (blockStack.Count != 0)
            {
                currentBlock = blockStack.Peek();
            }
            if (currentBlock != null)
            {
                currentBlock.SwitchToElsePart();
                return true;
            }
            Debug.Log("Encountered Else without matching If. Aborting.");
            return false;
        }

        private bool processEndIfStatement()
        {
            if (blockStack.Count != 0)
            {
                blockStack.Pop();
                return true;
            }
            Debug.Log("Encountered End If without matching If. Aborting.");
            return false;
        }

        private bool processEndCutsceneStatement(CBEndCutsceneStatement endCutsceneStatement)
        {
            if (currentBlockActive())
            {
                isCutscene = false;
                isSkippable = false;
                // Ending a cutscene also leaves skip mode, so statements after it execute
                // normally.
                executionMode = CBActionExecutionModeEnum.Execute;

                fireCutsceneEndedEvent();
            }

            return true;
        }

        private bool processStartCutsceneStatement(CBStartCutsceneStatement startCutsceneStatement)
        {
            if (currentBlockActive())
            {
                isCutscene = true;
                // The skippable flag comes from the statement and decides whether a non-forced
                // Skip is accepted.
                isSkippable = startCutsceneStatement.IsSkippable;

                fireCutsceneStartedEvent();
            }

            return true;
        }
    }
}
