namespace Shared.DataStructures
{
    /// <summary>
    /// One output value of an analog slot, as the monitor streams it.
    /// </summary>
    public class AnalogMonitorData
    {
        public AnalogMonitorData(int slot, int value)
        {
            Slot = slot;
            StickPosition = value;
        }

        public int Slot { get; }
        public int StickPosition { get; }

        /// <summary>
        /// The position on the 4096 scale as a percentage, ±2047 being ±100.
        /// </summary>
        public int StickPositionPercentage => MathUtils.PositionToPercent(StickPosition);
    }
}
