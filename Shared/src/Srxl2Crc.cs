namespace Shared
{
    /// <summary>
    /// The CRC of the frames that carry telemetry over Bluetooth.
    /// </summary>
    public static class Srxl2Crc
    {
        /// <summary>
        /// CRC-16 (polynomial 0x1021, start 0) over the frame in <paramref name="buffer"/>: its
        /// length is byte 2 and its last two bytes, the CRC's place, are left out. Bytes after
        /// the frame are ignored.
        /// </summary>
        public static ushort Crc16(byte[] buffer)
        {
            ushort crc = 0;
            for (int i = 0; i < buffer[2] - 2; i++)
            {
                crc ^= (ushort)(buffer[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
