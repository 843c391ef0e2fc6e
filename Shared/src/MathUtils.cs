using System;
using System.Linq;

namespace Shared
{
    /// <summary>
    /// Provides two-way value mapping on a range.  Can map a value from one range to another and can also back-transform the mapped value into its original range
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// Maps the specified value from the original range (FromMin to FromMax) into a value in a new range (ToMin to ToMax).
        /// </summary>
        /// <param name="toMin">The new range of the value minimum</param>
        /// <param name="toMax">The new range of the value maximum</param>
        /// <param name="fromMin">The original range of the value minimum</param>
        /// <param name="fromMax">The original range of the value maximum</param>
        /// <param name="value">The value to transform</param>
        /// <returns>
        ///   <para>The value in the new range</para>
        /// </returns>
        public static int Interpolate(int toMin, int toMax, int fromMin, int fromMax, int value)
        {
            // A zero-width source range would divide by zero, so 0 is returned instead of ToMin.
            if ((fromMax - fromMin) == 0)
            {
                return 0;
            }
            // The division is done in float and then rounded by Convert.ToInt32 using banker's
            // rounding. For example, mapping 2048 from 0..4095 onto -150..150 gives -150 +
            // 300*0.50012 = 0.04, which becomes 0.
            return toMin + Convert.ToInt32((toMax - toMin) * (((float)(value - fromMin)) / ((float)(fromMax - fromMin))));
        }

        public static float InterpolateF(float toMin, float toMax, float fromMin, float fromMax, float value)
        {
            // A zero-width source range would divide by zero, so 0 is returned instead of the
            // interpolated value.
            if (Math.Abs(fromMax - fromMin) <= float.Epsilon)
            {
                return 0.0F;
            }
            return toMin + (toMax - toMin) * (((value - fromMin)) / ((fromMax - fromMin)));
        }

        public static int BoundValue(int input, int min, int max)
        {
            // If min > max the result is min.
            return Math.Max(Math.Min(max, input), min);
        }

        public static int PositionToPercent(this int position)
        {
            // 20.47 is 2047/100, so ±2047 maps to ±100. For example, 1024/20.47 = 50.02, which
            // rounds to 50.
            var result = position / 20.47f;

            // round to the nearest int, instead of truncating (rounds up on .5, down on .49)
            if (result < 0)
                result -= .5f;
            else
                result += .5f;

            return (int)result;
        }

        public static int PercentToPosition(int percent)
        {
            // Integer arithmetic truncates toward zero: 33% gives 67551/100 = 675.
            return 2047 * percent / 100;
        }

        public static short MakePercentThr(short x)
        {
            // The range -2047..2047 is shifted to 0..4094 and then divided by 40.94, giving
            // 0..100. For example, x=0 gives 50.
            var result = ((x + 2047) / 40.94);

            // round to the nearest int, instead of truncating (rounds up on .5, down on .49)
            if (result >= 0)
                result += .5;
            else
                result -= .5;

            return (short)result;
        }

        public static short MakeAnalogThr(short x)
        {
            // This is the inverse of MakePercentThr. For example, 50 gives 2047 - 2047 = 0, and
            // 100 gives 4094 - 2047 = 2047.
            return (short)((short)(4094 * x / 100) - 2047);
        }

        public static short MakePercent(short x)
        {
            var result = x / 20.47f;

            // round to the nearest int, instead of truncating (rounds up on .5, down on .49)
            if (result < 0)
                result -= .5f;
            else
                result += .5f;

            return (short)result;
        }

        public static short MakeServoPercent(short x)
        {
            // The range 0..4095 maps to -150..150, so 0 gives -150 and 4095 gives 150.
            return (short)Interpolate(-150, 150, 0, 4095, x);
        }

        public static short MakeServoAnalog(short x)
        {
            return (short)Interpolate(0, 4095, -150, 150, x);
        }

        public static short MakeAnalog(short x)
        {
            // Truncates like PercentToPosition; 100 gives 2047.
            return (short)(2047 * x / 100);
        }
    }

    /// <summary>
    /// Provides two-way value mapping on a range.  Can map a value from one range to another and can also back-transform the mapped value into its original range
    /// </summary>
    public class ScaleMap
    {
        /// <summary>
        /// The new range of the value minimum.
        /// </summary>
        public int ToMin { get; set; }

        /// <summary>
        /// The new range of the value maximum.
        /// </summary>
        public int ToMax { get; set; }

        /// <summary>
        /// The original range of the value minimum.
        /// </summary>
        public int FromMin { get; set; }

        /// <summary>
        /// The original range of the value maximum.
        /// </summary>
        public int FromMax { get; set; }


        /// <summary>
        /// Maps the specified value from the original range (FromMin to FromMax) into a value in a new range (ToMin to ToMax).
        /// </summary>
        /// <param name="value">The value to transform.</param>
        /// <returns>The value in the new range.</returns>
        public int Transform(int value)
        {
            return MathUtils.Interpolate(ToMin, ToMax, FromMin, FromMax, value);
        }

        /// <summary>
        /// Maps the specified value from the destination range (ToMin to ToMax) into a value in the original range (FromMin to FromMax).
        /// </summary>
        /// <param name="value">The value to transform.</param>
        /// <returns>The value in the original range.</returns>
        public int InvTransform(int value)
        {
            return MathUtils.Interpolate(FromMin, FromMax, ToMin, ToMax, value);
        }
    }
}
