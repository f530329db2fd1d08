/*
 * Serializable point lists for 2D and 3D chains; both 2D constructors copy their input into a new
 * list, so later edits to the source leave the chain unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Utils
{
    [Serializable]
    public class PolygonalChain2
    {
        public List<Vector2> Points;

        public PolygonalChain2(List<Vector2> points)
        {
            Points = new List<Vector2>(points);
        }

        public PolygonalChain2(Vector2[] points)
        {
            Points = new List<Vector2>(points);
        }
    }

    [Serializable]
    public class PolygonalChain3
    {
        public List<Vector3> points = new List<Vector3>();
    }
}
