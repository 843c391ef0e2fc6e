using System;
using Shared.Events;
using Shared.StorageModels.Telemetry;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// One sensor reading, decoded from a 16-byte native telemetry packet. The packet layout is
    /// this project's own: byte 0 the sensor address (its packet id), byte 1 the sensor's
    /// secondary id (0xFF when it has none), bytes 2-15 the sensor's fields, little-endian. An
    /// unsigned field with all bits set, or a signed field at its most negative value, holds no
    /// reading. Each packet class lists its fields by byte offset.
    /// </summary>
    public class TelemetryPacket : GenericCPEvent
    {
        public TelemetrySensor.SensorType Type { get; set; }
        public byte DeviceAddress { get; set; }
        public byte DeviceType { get; set; }
        public DateTime TelemetryPacketTimeStamp { get; set; } = DateTime.Now;

        public TelemetryPacket()
        {
        }

        protected TelemetryPacket(TelemetrySensor.SensorType type, byte[] data)
        {
            Type = type;
            DeviceAddress = data[0];
            DeviceType = data[1];
        }

        protected static ushort U16(byte[] data, int offset) => BitConverter.ToUInt16(data, offset);
        protected static short S16(byte[] data, int offset) => BitConverter.ToInt16(data, offset);
        protected static uint U32(byte[] data, int offset) => BitConverter.ToUInt32(data, offset);
        protected static int S32(byte[] data, int offset) => BitConverter.ToInt32(data, offset);
    }
}
