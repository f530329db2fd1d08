/*
 * Generic search skeleton in which subclasses own the frontier: how it is seeded, how nodes are
 * added and which node comes next. Search runs the loop, tests for the goal when a node is taken
 * out, and expands it into children carrying accumulated cost and a heuristic. After a successful
 * Search, GetStateSequence rebuilds the route by walking parent links back from the goal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.AI
{
    public abstract class BaseSearchStrategy<TState>
    {
        #region protected variables
        protected StateSearchProblemInterface<TState> problem;
        protected SearchTreeNode<TState> goalNode;
        #endregion

        #region abstract methods
        protected abstract void initStrategy();
        protected abstract void addToUnexplored(List<SearchTreeNode<TState>> nodes);
        protected abstract int unexploredCount();
        protected abstract SearchTreeNode<TState> nextNode();
        #endregion

        #region public methods
        public virtual bool Search(StateSearchProblemInterface<TState> problem)
        {

            this.problem = problem;
            goalNode = null;

            initStrategy();

            int i = 0;

            // Gives up after more than 10000 expansions, returning false with goalNode still null.
            while (unexploredCount() > 0)
            {
                SearchTreeNode<TState> currentNode = nextNode();

                if (this.problem.IsGoalState(currentNode.State))
                {
                    goalNode = currentNode;

                    break;
                }


                addToUnexplored(expand(currentNode));

                i++;

                if (i > 10000)
                {
                    Debug.LogWarning("Aborting Search");
                    return false;
                }

            }

            return goalNode != null;
        }

        public TState[] GetStateSequence()
        {
            if (goalNode != null)
            {
                List<TState> states = new List<TState>();

                SearchTreeNode<TState> n = goalNode;

                // Stops before the root, so the start state is excluded; if the goal is the root
                // the array is empty.
                while (n.ParentNode != null)
                {
                    states.Add(n.State);
                    n = n.ParentNode;
                }

                TState[] result = states.ToArray();

                Array.Reverse(result);

                return result;
            }

            // Null when the last Search found no goal.
            return null;

        }
        #endregion

        #region protected methods
        protected virtual List<SearchTreeNode<TState>> expand(SearchTreeNode<TState> node)
        {
            List<SearchTreeNode<TState>> result = new List<SearchTreeNode<TState>>();

            foreach (TState state in problem.GetSuccessorStates(node.State))
            {
                if (!prune(state, node))
                {
                    // Child cost is the parent's path cost plus the step cost, e.g. 4 + 1.5 = 5.5;
                    // the heuristic is evaluated for the child state alone.
                    result.Add(new SearchTreeNode<TState>(state, node, node.pathcost + problem.GetCost(node.State, state), problem.GetHeuristic(state)));
                }
            }

            return result;
        }

        protected virtual bool prune(TState state, SearchTreeNode<TState> node)
        {


            // Rejects a successor equal to any state on its own ancestor chain, including node
            // itself; the same state reached through another branch is not pruned.
            SearchTreeNode<TState> tempNode = node;

            while (tempNode != null)
            {
                if (EqualityComparer<TState>.Default.Equals(state, tempNode.State))
                {
                    return true;
                }

                tempNode = tempNode.ParentNode;
            }

            return false;
        }
        #endregion
    }
}
