using UnityEngine;

namespace ZalveTec.Utils
{
    public abstract class BaseIntList
    {
        protected int size; // the count of integers between 0 and size -1 
        protected int index; // index of where you're currently at

        public abstract int Next(); // this will return a value between 0 and size - 1

        public BaseIntList(int size)
        {
            this.size = size;
            index = 0;
        }

        public int Size { get { return size; } }
        public int CurrentIndex() { return index; }
    }

    public static class IntListFactory
    {
        /// <summary>
        /// Returns null for any value outside the three enum cases.
        /// </summary>
        public static BaseIntList CreateIntList(IntListTypeEnum type, int count)
        {
            BaseIntList list = null;
            switch (type)
            {
                case IntListTypeEnum.Shuffle:
                    list = new ShuffledIntList(count); break;
                case IntListTypeEnum.Cycle:
                    list = new CyclicIntList(count); break;
                case IntListTypeEnum.Stop:
                    list = new StopIntList(count); break;
            }
            return list;
        }
    }

    // list that will loop 0 to size - 1 repeatedly
    public class CyclicIntList : BaseIntList
    {
        public CyclicIntList (int size) : base(size)
        {
        }

        public override int Next()
        {
            // The wrap is checked before reading. After the last value, index equals size and
            // CurrentIndex reports size until the next call. Example size 3: 0, 1, 2, 0, 1.
            if (index >= size)
            {
                index = 0;
            }
            int ret = index;
            index++;
            return ret;
        }
    }

    // this list will shuffle it's internal values so that it never repeats the same number twice
    // and it always uses all the numbers before the list is shuffled
    public class ShuffledIntList : BaseIntList
    {
        private int[] arr;

        public ShuffledIntList (int size) : base(size)
        {
            arr = new int[size];
            ArrayUtilities.FillRange(arr);
            ArrayUtilities.Shuffle(arr);
        }

        // returns the value that Next will return, without advancing
        public int Peek()
        {
            // With a single value the result is always 0.
            if (arr.Length == 1)
                return 0;

            // At the end of a round Peek does the reshuffle and moves index itself, so the
            // following Next returns the peeked value without shuffling again.
            if (index >= arr.Length)
            {
                int tmp = arr[arr.Length - 1];
                ArrayUtilities.Shuffle(arr);

                // make sure that we don't loop to the same number twict with Peek
                if (arr[0] != tmp)
                {
                    index = 0;
                }
                else
                {
                    index = 1;
                }
            }
            
            return arr[index];
        }

        // returns the next randomly selected number from 0 to size - 1
        public override int Next()
        {
            if (arr.Length == 1)
            {
                index = 0;
                return 0;
            }

            // If the new first value equals the last one returned, starting at 1 avoids a repeat
            // across rounds, and that round yields size - 1 values. Example size 3: a round ends
            // with 2 and the new order is [2, 0, 1], giving 0, 1, then a new round.
            if (index >= arr.Length)
            {
                int tmp = arr[arr.Length - 1];
                ArrayUtilities.Shuffle(arr);

                // make sure that we don't loop to the same number twict with Next
                if (arr[0] != tmp)
                {
                    index = 0;
                }
                else
                {
                    index = 1;
                }
            }

            int ret = arr[index];
            index++;
            return ret;
        }
    }

    // this list will return the numbers from 0 to size - 1 and then stops
    public class StopIntList : BaseIntList
    {
        public StopIntList (int size) : base(size)
        {
        }

        /// <summary>
        /// index stops at size - 1, so size 3 gives 0, 1, 2, 2, 2.
        /// </summary>
        public override int Next()
        {
            int ret = index;
            if (index < size - 1)
            {
                index++;
            }
            return ret;
        }
    }
}
