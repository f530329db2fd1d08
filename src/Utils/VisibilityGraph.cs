using System;
using System.Collections.Generic;

namespace ZalveTec.Utils
{
    //A simple graph implementation using an adjacency matrix representation.
    //The edges are between visibility regions in the visibility graph
    //This visibility graph implementation is used for pathfinding purposes
    [Serializable] // For Unity serialization
    public class VisibilityGraph
    {
        public List<int> Vertices;

        public float[] Edges;

        /// <summary>
        /// Every cell starts at -1, which marks "no edge". The graph is directed: [a,b] and [b,a]
        /// are separate cells.
        /// </summary>
        public VisibilityGraph(List<int> vertices)
        {
            Vertices = vertices;
            Edges    = new float[vertices.Count * vertices.Count];
            for (var i = 0; i < vertices.Count * vertices.Count; i++)
                Edges[i] = -1;
        }

        // Adds an edge between two vertices or, to be more precise, visibility regions
        public void AddEdge(int v,
                            int w,
                            float cost)
        {
            // Vertices are looked up by value, so each call costs a linear scan of the list.
            var indexV = Vertices.IndexOf(v);
            var indexW = Vertices.IndexOf(w);
            //Using an adjacency matrix representation...
            Edges[indexW * Vertices.Count + indexV] = cost;
        }

        public bool Adjacent(int x,
                             int y)
        {
            // Only a positive cost counts as adjacent; a zero-cost edge reads as not adjacent, as
            // does the -1 default.
            return this[x, y] > 0;
        }

        public float this[int x,
                          int y]
        {
            get
            {
                var indexX = Vertices.IndexOf(x);
                var indexY = Vertices.IndexOf(y);

                return Edges[indexY * Vertices.Count + indexX];
            }
            set
            {
                var indexX = Vertices.IndexOf(x);
                var indexY = Vertices.IndexOf(y);

                Edges[indexY * Vertices.Count + indexX] = value;
            }
        }
    }
}
