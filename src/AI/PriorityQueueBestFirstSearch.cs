/*
 * Best-first search strategy that keeps unexplored nodes in a PriorityQueue. The base class runs
 * the search loop; this class only seeds the queue with the start state, at cost 0 plus its
 * heuristic, and hands out the node the queue removes next.
 */
using System.Collections.Generic;

namespace ZalveTec.AI{

	///<summary>Class that implements a Best-first search strategy using a priority queue </summary>
	public class PriorityQueueBestFirstSearch<TState>: BaseSearchStrategy<TState>{
		
	    PriorityQueue<SearchTreeNode<TState>> unexploredList;
		
		public PriorityQueueBestFirstSearch(){}

		override protected void addToUnexplored(List<SearchTreeNode<TState> > nodes){
            foreach(SearchTreeNode<TState> node in nodes){
                unexploredList.Add(node);
            }
		}

		override protected void initStrategy(){
			unexploredList = new PriorityQueue<SearchTreeNode<TState> >() ;
			unexploredList.Add(new SearchTreeNode<TState>(problem.GetStartState(), null, 0.0f, problem.GetHeuristic(problem.GetStartState())));
		}

        /// <summary>
        /// Which node comes first depends on the ordering PriorityQueue applies to SearchTreeNode.
        /// </summary>
        override protected SearchTreeNode<TState> nextNode() {
            return unexploredList.Remove();
        }

        override protected int unexploredCount() {
			return unexploredList.Count;
		}
    }
}
