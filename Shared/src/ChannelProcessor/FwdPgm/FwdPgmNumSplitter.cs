using System;

namespace AirWare.ChannelProcessor.FwdPgm
{
    /// <summary>
    /// A field value with implied decimal places, e.g. 125 with 1 place is 12.5.
    /// </summary>
    public class FwdPgmNumSplitter
    {
        public double Decimal { get; }

        public FwdPgmNumSplitter(int value, int decimals)
        {
            Decimal = value / Math.Pow(10, decimals);
        }
    }
}
