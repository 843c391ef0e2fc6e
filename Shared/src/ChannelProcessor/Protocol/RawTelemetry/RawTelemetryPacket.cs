using System;
using System.Collections.Generic;
using System.Linq;
using AirWare.ChannelProcessor.Telemetry;

namespace AirWare.ChannelProcessor.Protocol.RawTelemetry
{
    /// <summary>
    /// A native telemetry packet as the CP delivered it: 16 bytes, laid out as
    /// <see cref="TelemetryPacket"/> describes. Each sensor kind has its own class, so the
    /// packet's type tells the sensor.
    /// </summary>
    public abstract class RawTelemetryPacket
    {
        public const int PacketLength = 16;

        private readonly Func<byte[], TelemetryPacket> _decode;

        public byte[] Data { get; }

        protected RawTelemetryPacket(byte[] data, Func<byte[], TelemetryPacket> decode)
        {
            Data = data;
            _decode = decode;
        }

        /// <summary>
        /// The readings this packet holds.
        /// </summary>
        public virtual IEnumerable<TelemetryPacket> ToTelemetryPackets()
        {
            yield return _decode(Data);
        }

        public TelemetryPacket ToTelemetryPacket()
        {
            return ToTelemetryPackets().FirstOrDefault();
        }

        /// <summary>
        /// The first field (bytes 2-3) of a one-value sensor.
        /// </summary>
        protected static ushort Word(byte[] data) => BitConverter.ToUInt16(data, 2);
        protected static short SignedWord(byte[] data) => BitConverter.ToInt16(data, 2);
    }
}
