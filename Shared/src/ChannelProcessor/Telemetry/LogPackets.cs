using System;
using IXInterface.Constants;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// Packets the transmitter writes into the telemetry log itself. They have the 16-byte form of
    /// the logged sensor packets, whose 16-bit words are big-endian.
    /// </summary>
    public abstract class LogPacket
    {
        protected readonly byte[] Bytes = new byte[16];

        protected LogPacket(PacketId id)
        {
            Bytes[0] = (byte)id;
            Bytes[1] = 0xFF;
        }

        protected void PutU32(int offset, uint value)
        {
            for (int i = 0; i < 4; i++)
            {
                Bytes[offset + i] = (byte)(value >> (8 * (3 - i)));
            }
        }

        public byte[] ToBytes()
        {
            return (byte[])Bytes.Clone();
        }
    }

    /// <summary>
    /// Marks the altitude the display now counts from: altitude id, bytes 2-5 that altitude
    /// (u32, 0.1 m).
    /// </summary>
    public class AltitudeZeroPacket : LogPacket
    {
        public AltitudeZeroPacket(uint altitude) : base(PacketId.Altitude)
        {
            PutU32(2, altitude);
        }
    }

    /// <summary>
    /// The wall-clock time when logging starts: clock id, bytes 2-5 the UTC time (u32, seconds
    /// since 1970).
    /// </summary>
    public class RealTimeClockPacket : LogPacket
    {
        public RealTimeClockPacket() : base(PacketId.Rtc)
        {
            PutU32(2, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
    }
}
