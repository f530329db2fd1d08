// Stand-in for the engine's PolygonCollider2D (real: one or more closed paths; a point is inside by the even-odd
// rule, so a path inside another is a hole; a new collider has no path until one is set).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class PolygonCollider2D : Collider2D
    {
        [Serializable]
        internal class Path
        {
            public Vector2[] points = new Vector2[0];
        }

        [SerializeField] private List<Path> m_Paths = new List<Path>();

        private List<Path> paths()
        {
            return m_Paths ?? (m_Paths = new List<Path>());
        }

        /// <summary>The first path's points in the collider's space.</summary>
        public Vector2[] points
        {
            get { return GetPath(0); }
            set { SetPath(0, value); }
        }

        public int pathCount
        {
            get { return paths().Count; }
            set
            {
                List<Path> list = paths();
                while (list.Count < value)
                {
                    list.Add(new Path());
                }
                if (value >= 0 && list.Count > value)
                {
                    list.RemoveRange(value, list.Count - value);
                }
            }
        }

        public Vector2[] GetPath(int index)
        {
            List<Path> list = paths();
            return index >= 0 && index < list.Count ? (Vector2[])(list[index].points ?? new Vector2[0]).Clone() : new Vector2[0];
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0)
            {
                return;
            }
            if (pathCount <= index)
            {
                pathCount = index + 1;
            }
            paths()[index] = new Path { points = points == null ? new Vector2[0] : (Vector2[])points.Clone() };
        }

        internal override List<Vector2[]> worldPaths()
        {
            return paths().Where(p => p.points != null && p.points.Length >= 3).Select(p => toWorld(p.points)).ToList();
        }
    }
}
