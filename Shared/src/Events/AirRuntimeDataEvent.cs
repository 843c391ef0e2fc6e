namespace Shared.Events
{
    /// <summary>
    /// One runtime frame from the CP. The arrays are sized for the larger transmitter; a frame
    /// copies its own lengths into them.
    /// </summary>
    public class AirRuntimeDataEvent : GenericCPEvent
    {
        public ushort[] ServoData { get; set; } = new ushort[20];
        public short[] OutputValues { get; set; } = new short[32];
        public byte[] SwitchPositions { get; set; } = new byte[32];
        public byte[] TrimPositions { get; set; } = new byte[16];
        public short CustomOutputValue { get; set; }

        /// <summary>
        /// A copy with its own arrays, so a stored snapshot does not change with later frames.
        /// </summary>
        public AirRuntimeDataEvent Copy()
        {
            return new AirRuntimeDataEvent
            {
                id = id,
                ServoData = (ushort[])ServoData.Clone(),
                OutputValues = (short[])OutputValues.Clone(),
                SwitchPositions = (byte[])SwitchPositions.Clone(),
                TrimPositions = (byte[])TrimPositions.Clone(),
                CustomOutputValue = CustomOutputValue
            };
        }
    }
}
