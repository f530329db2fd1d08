/*
 * Fills int arrays with their own indices and shuffles them in place, using one shared random
 * generator created on first use.
 */
using System;
using UnityEngine;

namespace ZalveTec.Utils
{
    public static class ArrayUtilities
    {
        private static System.Random randomizer;

        public static void FillRange(int[] arr)
        {
            for (int i = 0; i < arr.Length; ++i)
            {
                arr[i] = i;
            }
        }
        
        public static void Shuffle(int[] arr)
        {        
            if (randomizer == null)
            {
                 randomizer = new System.Random();
            }
            
            // Swaps each position with a random one at or below it; Next's upper bound is
            // exclusive, so i + 1 lets position i swap with itself.
            for (int i = arr.Length - 1; i >= 0; --i)
            {
                int randomIndex = randomizer.Next(0, i + 1);
                
                int valueAtRandomIndex = arr[randomIndex];
                arr[randomIndex] = arr[i];
                arr[i] = valueAtRandomIndex;
            }          
        }
    }
}
