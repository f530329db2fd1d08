/*
 * Turns 3D chains into polygons with holes by counting parents. Invalid shapes are dropped, and
 * every ordered pair of distinct nodes is tested with IsParentOf. Nodes with an odd parent count
 * become holes, and nodes with an even count, including zero, become the returned polygons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveTec.Utils
{
    public static class PolygonHierarchy
    {
        public static PolygonWithHoles2[] Process(List<PolygonalChain3> chains)
        {
            PolygonHierarchyNode[] nodes = chains.Select(x => new PolygonHierarchyNode(x.points.ToArray())).Where(x => x.IsValidShape).ToArray();

            for (int i = 0; i < nodes.Length; i++)
            {
                for (int j = 0; j < nodes.Length; j++)
                {
                    if (i == j)
                        continue;
                    if (nodes[i].IsParentOf(nodes[j]))
                    {
                        nodes[j].parents.Add(nodes[i]);
                    }
                }
            }

            var shellNodes = nodes.Where(x => x.parents.Count % 2 != 0).ToArray();
            foreach (var shellNode in shellNodes)
            {
                // The parent that has the most parents of its own is taken as the direct one; a
                // node with parents A (0 parents), B (1) and C (2) becomes a hole of C.
                var directParent = shellNode.parents.OrderByDescending(x => x.parents.Count).First();
                directParent.holes.Add(shellNode);
            }

            var holeNodes = nodes.Where(x => x.parents.Count % 2 == 0).ToArray();
            foreach (var holeNode in holeNodes)
            {
                holeNode.ValidateHoles();
            }

            return holeNodes.Select(x => new PolygonWithHoles2(x.polygon.points, x.holes.Select(h => h.polygon.points).ToArray())).ToArray();
        }
    }
}
