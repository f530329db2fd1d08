/*
 * Holds a countdown component driven by frame time and a dice-roll helper.
 */
using UnityEngine;

namespace ZalveTec.GameLogic
{
    public class Cooldown : MonoBehaviour
    {
        public float currentDuration;
        public float overallDuration;

        public bool IsStarted()
        {
            return currentDuration > 0f;
        }

        /// <summary>
        /// Runs from 1 right after Activate towards 0, and can go slightly negative because Update
        /// overshoots. An inactive cooldown (overall 0) reports 1.
        /// </summary>
        public float GetInterpolator()
        {
            if (overallDuration == 0f)
            {
                return 1f;
            }
            return currentDuration / overallDuration;
        }
        
        public void Activate(float duration)
        {
            currentDuration = duration;
            overallDuration = duration;
        }

        public void Deactivate()
        {
            currentDuration = 0f;
            overallDuration = 0f;
        }
        
        // Update is called once per frame
        void Update()
        {
            // Can stop below zero: 0.01 left with a 0.016 frame ends at -0.006.
            if (currentDuration > 0f)
                currentDuration -= Time.deltaTime;
        }
    }

    public static class Die
    {
        public static int Roll(int sides)
        {
            // Range's integer maximum is exclusive, so sides 6 yields 1 to 6.
            return UnityEngine.Random.Range(1, sides + 1);
        }
    }
}
