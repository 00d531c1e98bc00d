/*
 * Converts radians to degrees by multiplying by 180/π, so π radians gives 180.
 */
using System;

namespace ObvaTec.Common.Utils
{
    public static class MathUtils
    {
        public static float ToDegrees(float angle)
        {
            return (float)(180 / Math.PI) * angle;
        }

        public static Double ToDegrees(Double angle)
        {
            return (180 / Math.PI) * angle;
        }
    }
}
