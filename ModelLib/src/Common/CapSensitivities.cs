using System;
using IXInterface.CPComms;

namespace ModelLib.Common
{
    /// <summary>
    /// The touch inputs' sensitivities as the CP keeps them in its touch input field (0x73/0x01):
    /// one threshold byte per touch input, 1 to 127, a lower byte being more sensitive.
    /// </summary>
    public class CapSensitivities : ICPStruct
    {
        /// <summary>
        /// The touch inputs the channel processor has (IX20ChanProc.NumTouchInputs).
        /// </summary>
        public const int NumTouchInputs = 53;

        public byte[] Thresholds { get; set; } = new byte[NumTouchInputs];

        public int NumBytes()
        {
            return Thresholds.Length;
        }

        public byte[] ToBytes()
        {
            return (byte[])Thresholds.Clone();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            Array.Copy(bytes, start, Thresholds, 0, Math.Min(NumBytes(), bytes.Length - start));
            return start + NumBytes();
        }

        public ICPStruct Copy()
        {
            return new CapSensitivities { Thresholds = ToBytes() };
        }
    }
}
