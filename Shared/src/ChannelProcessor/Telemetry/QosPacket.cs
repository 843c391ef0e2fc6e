/*
 * Decodes link-quality counters and the receiver voltage from a QoS packet.
 */
using Shared.StorageModels.Telemetry;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// Link quality. Bytes 2-13: fades on antennas A, B, L, R, lost frames F and holds H (u16
    /// each); 14-15 receiver voltage (u16, 0.01 V).
    /// </summary>
    public class QosPacket : TelemetryPacket
    {
        /// <summary>
        /// Stored as int though read as u16, so a missing counter stays 65535 and the IsValid
        /// checks compare against ushort.MaxValue.
        /// </summary>
        public int A { get; set; }
        public int B { get; set; }
        public int L { get; set; }
        public int R { get; set; }
        public int F { get; set; }
        public int H { get; set; }
        public double RxVoltage { get; set; }

        public bool IsValidA => A != ushort.MaxValue;
        public bool IsValidB => B != ushort.MaxValue;
        public bool IsValidL => L != ushort.MaxValue;
        public bool IsValidR => R != ushort.MaxValue;
        public bool IsValidFrame => F != ushort.MaxValue;
        public bool IsValidHold => H != ushort.MaxValue;
        /// <summary>
        /// Captured at parse time, because RxVoltage is stored already scaled; a raw 0xFFFF would
        /// otherwise just read as 655.35 V.
        /// </summary>
        public bool IsValidVoltage { get; set; }

        public QosPacket()
        {
        }

        public QosPacket(byte[] data) : base(TelemetrySensor.SensorType.Qos, data)
        {
            A = U16(data, 2);
            B = U16(data, 4);
            L = U16(data, 6);
            R = U16(data, 8);
            F = U16(data, 10);
            H = U16(data, 12);
            // The same word is read twice: once for validity and once for the value.
            IsValidVoltage = U16(data, 14) != ushort.MaxValue;
            RxVoltage = U16(data, 14) / 100.0;
        }
    }
}
