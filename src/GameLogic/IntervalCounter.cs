/*
 * Reports whether the last counterSize calls to Increment fell within timeSpan seconds of real
 * time. A sliding window of timestamps holds the most recent calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.GameLogic
{
    public class IntervalCounter
    {
        int counterSize;
        float timeSpan;
        List<float> counter;

        public IntervalCounter(int counterSize, float timeSpan)
        {
            this.counterSize = counterSize;
            this.timeSpan = timeSpan;
            counter = new List<float>();
        }
        
        public int GetSize()
        {
            return counter.Count;
        }

        /// <summary>
        /// Records the call and drops the oldest entry beyond counterSize. It returns true only
        /// when the window is full and the oldest and newest times are at most timeSpan apart. With
        /// size 3 and span 1, calls at 0, 0.4 and 0.8 make the third return true.
        /// </summary>
        public bool Increment()
        {
            counter.Add(Time.realtimeSinceStartup);
            if (counter.Count > counterSize)
            {
                counter.RemoveAt(0);
            }

            if (counter.Count == counterSize)
            {
                Debug.Log(counter[counterSize-1]-counter[0]);
                if (counter[counterSize-1]-counter[0] <= timeSpan)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
