/*
 * Holds one channel's servo output and a percentage derived from it at construction; both are
 * read-only outside the class.
 */
namespace Shared.DataStructures
{
    public class ServoMonitorData
    {
        public ServoMonitorData(int channelNumber, int servoOutput)
        {
            this.ChannelNumber = channelNumber;
            this.ServoOutput = servoOutput;
            // Derived once by MathUtils.Interpolate with the bounds -150, 150, 0 and 4095.
            this.ServoOutputPercentage = MathUtils.Interpolate(
                -150,
                150,
                0,
                4095,
                servoOutput);
        }

        public int ChannelNumber { get; private set; }

        public int ServoOutput { get; private set; }
        public int ServoOutputPercentage { get; private set; }
    }
}
