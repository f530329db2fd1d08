using System;
using UnityEngine;

namespace ZalveTec.Utils
{
    // A simple graph implementation using an adjacency matrix
    // representation. The inner array representation is that of
    // a triangular matrix.
    [Serializable] // For Unity serialization
    public class AdjacencyMatrix
    {
        [SerializeField, ReadOnly]
        private bool[] entries;

        public AdjacencyMatrix(int numVertices)
        {
            entries = new bool[numVertices * numVertices];
            Clear();
        }

        // Clear matrix (set all entries to false)
        public void Clear()
        {
            for (var i = 0; i < entries.Length; i++)
                entries[i] = false;
        }

        // Array of matrix for specific x,y index
        public bool this[int x, int y]
        {
            get
            {
                var index = computeIndex(x, y);
                // Any index outside the array reads as false instead of throwing.
                if (index > -1 && index < entries.Length)
                    return entries[index];
                return false;
            }
            set
            {
                var index = computeIndex(x, y);
                if (index > -1 && index < entries.Length)
                    entries[index] = value;
            }
        }

        private int computeIndex(int x,
                                 int y)
        {
            if (x >= entries.Length || x < 0) return -1;
            if (y >= entries.Length || y < 0) return -1;
            // A vertex is never adjacent to itself: reads on the diagonal return false and writes
            // to it are ignored.
            if (x == y) return -1;
            // Swapping makes the pair unordered, so [a,b] and [b,a] share one entry and edges are
            // undirected.
            if (x < y)
            {
                var temp = x;
                x = y;
                y = temp;
            }

            var size = Mathf.RoundToInt(Mathf.Sqrt(entries.Length));

            return y * (size - 1) - (y - 1) * (y - 1 + 1) / 2 + x - y - 1;
        }
    }
}
