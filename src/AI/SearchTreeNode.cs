/*
 * Immutable node of a search tree, linking a state to its parent with its accumulated path cost
 * and heuristic estimate.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZalveTec.AI
{
    public class SearchTreeNode<TState> : System.IComparable<SearchTreeNode<TState>>
    {
        public readonly TState State;
        public readonly SearchTreeNode<TState> ParentNode;
        public readonly float pathcost;
        public readonly float heuristic;


        public SearchTreeNode(TState state, SearchTreeNode<TState> parent, float pathcost, float heuristic)
        {

            State = state;
            ParentNode = parent;
            this.pathcost = pathcost;
            this.heuristic = heuristic;
        }

        public virtual int CompareTo(SearchTreeNode<TState> other)
        {
            // Orders by cost plus heuristic, so cost 2 with heuristic 3 (total 5) sorts before
            // cost 1 with heuristic 5 (total 6).
            return Comparer<float>.Default.Compare(pathcost + heuristic, other.pathcost + other.heuristic);
        }
    }

}
