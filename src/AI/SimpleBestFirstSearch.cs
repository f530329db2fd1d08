/*
 * Same strategy as PriorityQueueBestFirstSearch but with a plain List: nodes are appended
 * unsorted, and the whole list is sorted each time the next node is taken.
 */
using System.Collections.Generic;

namespace ZalveTec.AI{

	///<summary>Class that implements a Best-first search strategy using a sorted list </summary>
	public class SimpleBestFirstSearch<TState> : BaseSearchStrategy<TState>{
		
		List<SearchTreeNode<TState>> unexploredList;
		
		public SimpleBestFirstSearch(){}
				
		override protected void addToUnexplored(List<SearchTreeNode<TState>> nodes){
            unexploredList.AddRange(nodes);
		}

		override protected void initStrategy(){
			unexploredList = new List<SearchTreeNode<TState> >() ;
			unexploredList.Add(new SearchTreeNode<TState>(problem.GetStartState(), null, 0.0f, problem.GetHeuristic(problem.GetStartState())));
        }

        /// <summary>
        /// Sorting costs O(n log n) per expansion; the node that sorts first by SearchTreeNode's
        /// own comparison is removed and returned.
        /// </summary>
        override protected SearchTreeNode<TState> nextNode() {
            unexploredList.Sort();
            SearchTreeNode<TState> outNode = unexploredList[0];
            unexploredList.RemoveAt(0);
            return outNode; 
        }


        override protected int unexploredCount() {
			return unexploredList.Count;
		}
    }
}
