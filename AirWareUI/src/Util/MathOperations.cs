/*
 * Tests doubles for zero; double.Epsilon is the smallest positive double, so only 0.0 and -0.0
 * pass.
 */
using System;

namespace AirWare.UI.Util
{
    public static class MathOperations
    {
        public static bool DoubleIsZero(double val)
        {
            if (Math.Abs(val) < double.Epsilon)
            {
                return true;
            }

            return false;
        }
    }
}
