using UnityEngine;

namespace ZalveTec.Utils
{
    public static class Vector2Utilities
    {
        // cross(V,W) = (uz*vt - ut*vz, ut*vx - ux*vt, ux*vz - uz*vx)
        // a and b are on the XY plane, so they have no z-axis to consider
        public static float CrossProduct(Vector2 lhs, Vector2 rhs)
        {
            float xMul = lhs.x * rhs.y;
            float yMul = rhs.x * lhs.y;

            float result = xMul - yMul;

            return result;
        }
    }
}
