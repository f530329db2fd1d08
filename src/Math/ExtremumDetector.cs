using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Math
{
    public class ExtremumDetector
    {
        // Samples of datapoints in the window
        private List<SamplePoint> pointList;

        // User-Defined Options
        public float window;
        Extremum extremumType; 
        float threshold;
        
        // Internal state
        float sum;          // running sum of the values in the window
        
        public ExtremumDetector(float window, float threshold, Extremum extremumType)
        {
            this.pointList = new List<SamplePoint>();
            this.window    = window;
            this.threshold = threshold;
            this.sum       = 0.0f;
            this.extremumType  = extremumType;
        }
        
        public bool Update(float timestamp, float value)
        {
            // Add the new value to the list and total sum
            pointList.Add(new SamplePoint(timestamp, value));
            sum += value;

            // Save all the points to be removed this update
            List<SamplePoint> pointsToRemove = new List<SamplePoint>();
            // Age is measured against Time.realtimeSinceStartup, not the timestamp passed in, so
            // timestamps must use that clock in seconds. Example: window 0.5 at 10.0 s drops
            // samples older than 9.5 s, including a just-added one whose timestamp is stale.
            foreach(var point in pointList)
            {
                // add all the points not in the window to the list to remove
                if(point.Timestamp < Time.realtimeSinceStartup - window)
                {
                    pointsToRemove.Add(point);
                }
            }

            // now remove them
            foreach(var point in pointsToRemove)
            {
                sum -= point.Value;
                pointList.Remove(point);
            }

            // process the current mode
            bool extremumDetected = false;
            switch(extremumType)
            {
                case Extremum.Peak:
                    // This compares the sum, not the mean, so the result depends on how many
                    // samples fit in the window: 30 samples of 0.1 sum to 3.
                    if( sum >= threshold )
                    {
                        extremumDetected = true;
                    }
                    break;
                case Extremum.Bottom:
                    if(sum <= threshold )
                    {
                        extremumDetected = true;
                    }
                    break;
            }

            // Clearing after a hit makes the next detection build up from an empty window, so one
            // event does not fire on consecutive updates.
            if(extremumDetected)
            {
                sum = 0;
                pointList.Clear();
            }

            return extremumDetected;
        }


        // Inner class for managing data points of the window
        public class SamplePoint
        {
            public float Timestamp;
            public float Value;

            public SamplePoint(float timestamp, float value)
            {
                Timestamp = timestamp;
                Value     = value;
            }
        }
    }
}
