/*
 * Integer pair of x and z that adds component-wise; the operator changes its own by-value copy of
 * a, so neither operand changes.
 */
using System;

namespace ZalveTec.Math
{
    [Serializable]
    public struct IntVector2
    {
        public int x;
        public int z;

        public IntVector2(int x, int z)
        {
            this.x = x;
            this.z = z;
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            a.x += b.x;
            a.z += b.z;
            return a;
        }
    }
}
