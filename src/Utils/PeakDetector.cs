/*
 * Detects peaks: Update queues each sample, adds it to a running sum, drops samples that have
 * fallen out of the time window, and returns true once the sum reaches the threshold, clearing
 * both the sum and the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Utils
{
    [Serializable]
    public class PeakDetector
    {
        [SerializeField, ReadOnly, Header("Runtime Data")]
        private float window;
        [SerializeField, ReadOnly]
        private float threshold;
        [SerializeField, ReadOnly]
        private float sum;
        
        private Queue<SamplePoint> samplePoints;

        public PeakDetector(float window, float threshold)
        {
            samplePoints = new Queue<SamplePoint>();
            this.window = window;
            this.threshold = threshold;
            sum = 0;
        }

        public bool Update(float timestamp, float value)
        {
            samplePoints.Enqueue(new SamplePoint(timestamp, value));
            sum += value;

            bool empty = true;
            while (empty)
            {
                empty = false;
                // Age is measured against Time.realtimeSinceStartup rather than the timestamp
                // passed in; with window 2 at time 10, samples stamped before 8 are removed, one
                // per pass, until the front is recent enough.
                if (samplePoints.Count > 0 && samplePoints.Peek().Timestamp < Time.realtimeSinceStartup - window)
                {
                    empty = true;
                    sum -= samplePoints.Dequeue().Value;
                }
            }

            // The test uses >=, so a sum exactly equal to threshold counts as a peak.
            if (sum >= threshold)
            {
                sum = 0;
                samplePoints.Clear();
                return true;
            }

            return false;
        }

        public struct SamplePoint
        {
            public float Timestamp;
            public float Value;

            public SamplePoint(float timestamp, float value)
            {
                Timestamp = timestamp;
                Value = value;
            }
        }
    }
}
