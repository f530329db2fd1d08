/*
 * Interprets a statement list one statement at a time. loadNextStatement prepares the current
 * statement, starting a command or changing blockStack, and Run updates the current command until
 * it is done before moving on. Each Run call advances by at most one statement, because the loop
 * exits as soon as the newly loaded statement becomes the compared one. Completion is reported
 * only by Run returning false once the index runs past the last statement; HasFinished stays false
 * and Skip only logs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Actions
{
    public class CBLegacyActionInterpreter : CBBaseActionInterpreter
    {
        private List<CBActionStatement> actionStatements;

        private int currentIndex;
        /// <summary>
        /// Never null after the first Run on a non-empty list, since statements are only loaded
        /// after a range check.
        /// </summary>
        private CBActionStatement currentStatement;
        private CBCommand currentCommand;
        /// <summary>
        /// Left unchanged when a command is loaded inside an inactive block. Run only reads it
        /// while the block runs, and the block cannot change before the next load.
        /// </summary>
        private CBStatementTypeEnum currentType;
        private Stack<CBBaseActionBlock> blockStack;

        public CBLegacyActionInterpreter(List<CBActionStatement> actionStatements)
        {
            this.actionStatements = actionStatements;

            ReInit();
        }

        public override void Skip(bool force = false)
        {
            Debug.Log("Legacy Action Interpreter does not support skipping!");
        }

        public override bool HasFinished()
        {
            return false;
        }

        public override void ReInit()
        {
            this.currentIndex = 0;
            this.currentCommand = null;
            this.currentStatement = null;
            // A fresh stack is created, so any blocks left open by an earlier pass are dropped.
            this.blockStack = new Stack<CBBaseActionBlock>();
        }

        public override bool Run()
        {
            // Null only before the first load after ReInit; an empty list makes Run return false
            // at once.
            if (currentStatement == null)
            {
                if (isIndexInRange(currentIndex))
                {
                    if (!loadNextStatement())
                    {
                        return false; // abort on error
                    }
                }
                else
                    return false; // abort on error
            }
            CBActionStatement oldStatement = currentStatement;
            do
            {
                bool updateStatement = true;
                // Statements in an inactive block leave updateStatement true and are passed over.
                if (executeStatements())
                {
                    updateStatement = false;

                    switch (currentType)
                    {
                        case CBStatementTypeEnum.Command:
                            if (!currentStatement.IsTurnedOff())
                            {
                                currentCommand.UpdateCommand();
                                // A command keeps the interpreter on its statement until it
                                // reports done, with one UpdateCommand per Run.
                                if (currentCommand.IsDone())
                                {
                                    currentCommand.FinishExecution();
                                    updateStatement = true;
                                }
                            }
                            else
                            {
                                updateStatement = true;
                            }
                            break;
                        case CBStatementTypeEnum.If:
                        case CBStatementTypeEnum.Else:
                        case CBStatementTypeEnum.EndIf:
                        case CBStatementTypeEnum.StartCutscene:
                        case CBStatementTypeEnum.EndCutscene:
                            updateStatement = true;
                            break;
                        default:
                            break;
                    }
                }

                if (updateStatement)
                {
                    currentIndex++;
                    if (isIndexInRange(currentIndex))
                    {
                        loadNextStatement();
                        // Setting oldStatement to the new statement ends the loop, so the new
                        // statement's first update waits for the next Run.
                        oldStatement = currentStatement;
                    }
                    else
                    {
                        return false; // abort on error
                    }
                    
                }
            } while (oldStatement != currentStatement);

            return true;
        }

        /// <summary>
        /// Should the statements in the current block be executed?
        /// </summary>
        /// <returns><c>true</c>, if statements in the current block should be
        /// executed or <c>false</c> if not.</returns>
        private bool executeStatements()
        {
            CBBaseActionBlock currentBlock = null;
            if (blockStack.Count != 0)
            {
                currentBlock = blockStack.Peek();
            }
            //if currentBlock is null than no "if" statement in this branch was encountered
            if (currentBlock == null)
                return true;

            return currentBlock.ExecuteStatements();
        }

        private bool handleElseStatement()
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

        private bool handleEndStatement()
        {
            if (blockStack.Count != 0)
            {
                blockStack.Pop();
                return true;
            }
            Debug.Log("Encountered End without matching If. Aborting.");
            return false;
        }

        private bool loadNextStatement()
        {
            currentStatement = getStatement(currentIndex);
            currentCommand = null;

            switch (currentStatement.GetStatementType())
            {
                case CBStatementTypeEnum.Command:
                    // A command inside an inactive block is neither started nor assigned to
                    // currentCommand.
                    if (executeStatements())
                    {
                        currentCommand = currentStatement as CBCommand;
                        currentType = CBStatementTypeEnum.Command;
                        if (!currentCommand.IsTurnedOff())
                        {
                            currentCommand.StartExecution();
                        }
                    }
                    break;
                case CBStatementTypeEnum.If:
                    currentType = CBStatementTypeEnum.If;
                    // Example: for If(false), A, Else, B, EndIf, the first Run loads the If and
                    // then A without starting it. The second Run passes A and flips the block at
                    // Else. The third Run moves to B and starts it.
                    if (executeStatements())
                    {
                        if (!currentStatement.IsTurnedOff())
                        {
                            CBIfStatement ifStatement = currentStatement as CBIfStatement;
                            blockStack.Push(new CBActionBlock(ifStatement.GetValue()));
                        }
                    }
                    else
                    {
                        // Nested Ifs in an inactive branch push an inactive block, so their Else
                        // cannot enable them and their EndIf pops the right level.
                        blockStack.Push(new CBInactiveActionBlock());
                    }
                    break;
                case CBStatementTypeEnum.Else:
                    currentType = CBStatementTypeEnum.Else;
                    // A turned-off Else or EndIf is passed over without touching the stack.
                    if (!currentStatement.IsTurnedOff() && !handleElseStatement())
                    {
                        return false; // abort on error
                    }
                    break;
                case CBStatementTypeEnum.EndIf:
                    currentType = CBStatementTypeEnum.EndIf;
                    if (!currentStatement.IsTurnedOff() && !handleEndStatement())
                    {
                        return false; // abort on error
                    }
                    break;
                case CBStatementTypeEnum.EndCutscene:
                    currentType = CBStatementTypeEnum.EndCutscene;
                    fireCutsceneEndedEvent();
                    break;
                case CBStatementTypeEnum.StartCutscene:
                    currentType = CBStatementTypeEnum.StartCutscene;
                    fireCutsceneStartedEvent();
                    break;
                default:
                    break;
            }

            return true;
        }

        private bool isIndexInRange(int index)
        {
            // Only the upper bound is checked; currentIndex starts at 0 and only grows.
            return index < actionStatements.Count;
        }

        /// <summary>
        /// Gets the statement at the given index.
        /// </summary>
        /// <returns>The statement or null if index out of range.</returns>
        /// <param name="index">Index.</param>
        private CBActionStatement getStatement(int index)
        {
            CBActionStatement statement = null;
            if (isIndexInRange(index))
            {
                statement = actionStatements[index];
            }
            return statement;
        }
    }
}
