/*
 * Abstract route computation whose returned points PathfindingSystem appends to a path in order.
 */
using UnityEngine;

namespace ZalveTec.AI
{
    public abstract class PathFinder
    {
        public abstract Vector3[] FindPathImmediate();
    }
}
