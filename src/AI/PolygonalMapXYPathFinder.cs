/*
 * Runs a best-first search over the per-query graph built by PolygonalMapXY. States are vertex
 * ids; START_INDEX and TARGET_INDEX are the added endpoints. Successors come from the adjacency
 * dictionary and positions from the positions dictionary. FindPathImmediate turns the found state
 * sequence into positions, or returns null when the search fails.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalveTec.Utils;

namespace ZalveTec.AI{

	/// <summary>
	/// PathFinder used in a polygonal environmet where the map "creates" PolygonalMapXYPathFinders on demand
	/// </summary>
	public class PolygonalMapXYPathFinder : PathFinder, StateSearchProblemInterface<int>{
		/// <summary>
		/// Negative so they never collide with mesh vertex indices, which are 0 or more.
		/// </summary>
		public static readonly int TARGET_INDEX = -2;
		public static readonly int START_INDEX = -1;
		
		Dictionary<int, Vector3> positionsDict;
		Dictionary<int, List<int> > adjacencyDict;
		VisibilityGraph visibilityGraph;

		public PolygonalMapXYPathFinder(VisibilityGraph visibilityGraph, Dictionary<int, Vector3> positionsDict, Dictionary<int, List<int> > adjacencyDict){
			this.visibilityGraph = visibilityGraph;
			this.positionsDict = positionsDict;
			this.adjacencyDict = adjacencyDict;
		}

		public override Vector3[] FindPathImmediate(){
			PriorityQueueBestFirstSearch<int> algoSearch = new PriorityQueueBestFirstSearch<int>();

			if(algoSearch.Search(this)){
				int[] stateSeq = algoSearch.GetStateSequence();
				Vector3[] path = new Vector3[stateSeq.Length];
				for(int i = 0; i < stateSeq.Length; ++i)
					path[i] = positionsDict[stateSeq[i]];

				return path;
			}

			return null;
		}

        /// <summary>
        /// Edges between graph vertices use the stored visibility-graph weight; any edge touching
        /// start or target, which have negative ids, uses the straight XY distance and ignores z.
        /// </summary>
        public float GetCost(int from, int to){
			float cost = 0.0f;
			if(from >= 0 && to >= 0){
				cost = visibilityGraph[from, to];
			}else{
				cost = Vector2.Distance(positionsDict[from], positionsDict[to]);
			}

			return cost;
		}

		/// <summary>
		/// Straight-line XY distance to the target; from (0,0) to (3,4) it gives 5.
		/// </summary>
		public float GetHeuristic(int from){
			return (Vector2.Distance(positionsDict[from], positionsDict[TARGET_INDEX]));
		}

		public int GetStartState(){
			return START_INDEX;
		}

        public List<int> GetSuccessorStates(int state){
            return adjacencyDict[state];
		}

        public bool IsGoalState(int state){
			return state == TARGET_INDEX;
		}
	}
}
