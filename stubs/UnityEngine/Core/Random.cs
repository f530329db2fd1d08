// Stand-in for the engine's Random: one seeded generator.
namespace UnityEngine
{
    public static class Random
    {
        public struct State
        {
            internal int seed;
            internal int calls;
        }

        private static System.Random generator = new System.Random();
        private static State current;

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
            current = new State { seed = seed };
        }

        public static State state
        {
            get { return current; }
            set
            {
                generator = new System.Random(value.seed);
                current = new State { seed = value.seed };
                for (int i = 0; i < value.calls; i++)
                {
                    next();
                }
            }
        }

        private static double next()
        {
            current.calls++;
            return generator.NextDouble();
        }

        /// <summary>
        /// Never 1 here, as NextDouble stays below 1; Unity's value can be 1.
        /// </summary>
        public static float value { get { return (float)next(); } }

        /// <summary>
        /// Never returns max here, for the same reason; Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)next() * (max - min);
        }

        /// <summary>min inclusive, max exclusive; min when max is not above min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return min + (int)(next() * (max - min));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }
    }
}
