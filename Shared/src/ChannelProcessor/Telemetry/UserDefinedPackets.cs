/*
 * Decodes the four user-defined sensor layouts from a native telemetry packet. Each constructor
 * passes its fixed sensor type and the raw bytes to the base constructor, which reads bytes 0 and
 * 1, and then reads its own fields at fixed offsets with the base class's little-endian helpers.
 * Values are stored as read; these classes set no validity flags.
 */
using Shared.StorageModels.Telemetry;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// User-defined sensor with 16-bit fields. Bytes 2-7 signed fields 1-3 (s16), 8-15 unsigned
    /// fields 1-4 (u16).
    /// </summary>
    public class UserDefined1Packet : TelemetryPacket
    {
        public short sField1 { get; set; }
        public short sField2 { get; set; }
        public short sField3 { get; set; }
        public ushort uField1 { get; set; }
        public ushort uField2 { get; set; }
        public ushort uField3 { get; set; }
        public ushort uField4 { get; set; }

        /// <summary>
        /// The last read covers bytes 14-15, so data needs at least 16 bytes or the helper throws.
        /// </summary>
        public UserDefined1Packet(byte[] data) : base(TelemetrySensor.SensorType.User_16su, data)
        {
            // On a little-endian host, bytes 0x34 0x12 read as 0x1234, which is 4660; 0x00 0x80 as
            // a signed field is -32768.
            sField1 = S16(data, 2);
            sField2 = S16(data, 4);
            sField3 = S16(data, 6);
            uField1 = U16(data, 8);
            uField2 = U16(data, 10);
            uField3 = U16(data, 12);
            uField4 = U16(data, 14);
        }
    }

    /// <summary>
    /// User-defined sensor. Bytes 2-5 signed fields 1-2 (s16), 6-11 unsigned fields 1-3 (u16),
    /// 12-15 an unsigned 32-bit field.
    /// </summary>
    public class UserDefined2Packet : TelemetryPacket
    {
        public short sField1 { get; set; }
        public short sField2 { get; set; }
        public ushort uField1 { get; set; }
        public ushort uField2 { get; set; }
        public ushort uField3 { get; set; }
        public uint u32Field { get; set; }

        public UserDefined2Packet(byte[] data) : base(TelemetrySensor.SensorType.User_16su32u, data)
        {
            sField1 = S16(data, 2);
            sField2 = S16(data, 4);
            uField1 = U16(data, 6);
            uField2 = U16(data, 8);
            uField3 = U16(data, 10);
            // Bytes 12-15 are read as one unsigned value, so FF FF FF FF gives 4294967295.
            u32Field = U32(data, 12);
        }
    }

    /// <summary>
    /// User-defined sensor, as <see cref="UserDefined2Packet"/> with bytes 12-15 a signed 32-bit
    /// field.
    /// </summary>
    public class UserDefined3Packet : TelemetryPacket
    {
        public short sField1 { get; set; }
        public short sField2 { get; set; }
        public ushort uField1 { get; set; }
        public ushort uField2 { get; set; }
        public ushort uField3 { get; set; }
        public int s32Field { get; set; }

        public UserDefined3Packet(byte[] data) : base(TelemetrySensor.SensorType.User_16su32s, data)
        {
            sField1 = S16(data, 2);
            sField2 = S16(data, 4);
            uField1 = U16(data, 6);
            uField2 = U16(data, 8);
            uField3 = U16(data, 10);
            // These are the same four bytes that UserDefined2Packet reads as unsigned, taken here
            // as signed, so FF FF FF FF gives -1.
            s32Field = S32(data, 12);
        }
    }

    /// <summary>
    /// User-defined sensor. Bytes 2-3 an unsigned field (u16), 4-7 a signed 32-bit field, 8-11
    /// and 12-15 two unsigned 32-bit fields.
    /// </summary>
    public class UserDefined4Packet : TelemetryPacket
    {
        public ushort uField1 { get; set; }
        public int s32Field { get; set; }
        public uint u32Field1 { get; set; }
        public uint u32Field2 { get; set; }

        /// <summary>
        /// The 32-bit fields start right after one 16-bit field, at offsets 4, 8 and 12, which
        /// leaves no spare bytes.
        /// </summary>
        public UserDefined4Packet(byte[] data) : base(TelemetrySensor.SensorType.User_16u32su, data)
        {
            uField1 = U16(data, 2);
            s32Field = S32(data, 4);
            u32Field1 = U32(data, 8);
            u32Field2 = U32(data, 12);
        }
    }
}
