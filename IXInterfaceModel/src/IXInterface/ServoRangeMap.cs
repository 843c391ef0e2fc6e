using System;

namespace IXInterface
{
    /// <summary>
    /// Converts values between the 4096-step range the model keeps in memory and the 2048-step
    /// range of the channel processor records. Positions run -2047..2047 against -1023..1023,
    /// pulses 0..4095 against 0..2047; speeds and trim steps are halved on the way out. Each
    /// 2048-step value comes back unchanged from To4096 then To2048, and a value To4096 gave
    /// comes back unchanged from To2048 then To4096.
    /// </summary>
    public static class ServoRangeMap
    {
        /// <summary>
        /// Trim step sizes from this value up are mode codes (fixed-position trims), not sizes,
        /// and pass unchanged.
        /// </summary>
        private const byte TRIM_STEP_CODES = 253;

        public static short To2048(short value)
        {
            return (short)Math.Round(value * 1023.0 / 2047.0, MidpointRounding.AwayFromZero);
        }

        public static short To4096(short value)
        {
            return (short)Math.Round(value * 2047.0 / 1023.0, MidpointRounding.AwayFromZero);
        }

        public static ushort PulseTo2048(ushort value)
        {
            return (ushort)Math.Round(value * 2047.0 / 4095.0);
        }

        public static ushort PulseTo4096(ushort value)
        {
            return (ushort)Math.Round(value * 4095.0 / 2047.0);
        }

        public static ushort SpeedTo2048(uint value)
        {
            return (ushort)(value / 2);
        }

        public static ushort SpeedTo4096(ushort value)
        {
            return (ushort)(value * 2);
        }

        public static byte TrimTo2048(byte value)
        {
            return value >= TRIM_STEP_CODES ? value : (byte)(value / 2);
        }

        public static byte TrimTo4096(byte value)
        {
            return value >= TRIM_STEP_CODES ? value : (byte)(value * 2);
        }
    }
}
