using System.Linq;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// Flight pack consumption. Bytes 2-3 current (u16, 0.1 A), 4-5 charge used (u16, mAh), 6-7
    /// temperature (s16, 0.1 °C).
    /// </summary>
    public class FlightPackmAhPacket : TelemetryPacket
    {
        public double current_A { get; set; }
        public double chargeUsed_A { get; set; }
        public double temp_A_Metric { get; set; }
        public double temp_A_US => UnitConversion.CelciusToFarhrenheit(temp_A_Metric);
        public bool IsValid_Current_A { get; set; }
        public bool IsValid_chargeUsed_A { get; set; }
        public bool IsValid_temp_A { get; set; }

        public FlightPackmAhPacket(byte[] data) : base(TelemetrySensor.SensorType.Fp_mah, data)
        {
            IsValid_Current_A = U16(data, 2) != ushort.MaxValue;
            current_A = U16(data, 2) / 10.0;
            IsValid_chargeUsed_A = U16(data, 4) != ushort.MaxValue;
            chargeUsed_A = U16(data, 4);
            IsValid_temp_A = S16(data, 6) != short.MinValue;
            temp_A_Metric = S16(data, 6) / 10.0;
        }
    }

    /// <summary>
    /// Receiver packs A and B. Bytes 2-3 current A (u16, mA), 4-5 charge used A (u16, mAh), 6-7
    /// voltage A (u16, 0.01 V), 8-13 the same for pack B.
    /// </summary>
    public class RxPackmAhPacket : TelemetryPacket
    {
        public double current_A { get; set; }
        public double chargeUsed_A { get; set; }
        public double volts_A { get; set; }
        public double current_B { get; set; }
        public double chargeUsed_B { get; set; }
        public double volts_B { get; set; }
        public bool IsValid_Current_A { get; set; }
        public bool IsValid_chargeUsed_A { get; set; }
        public bool IsValid_volts_A { get; set; }
        public bool IsValid_Current_B { get; set; }
        public bool IsValid_chargeUsed_B { get; set; }
        public bool IsValid_volts_B { get; set; }

        /// <summary>
        /// Which low-voltage alert the handler raised for this packet (0: none).
        /// </summary>
        public int Alert_Processed { get; set; }

        public RxPackmAhPacket(byte[] data) : base(TelemetrySensor.SensorType.Rx_mah, data)
        {
            current_A = U16(data, 2) / 1000.0;
            chargeUsed_A = U16(data, 4);
            volts_A = U16(data, 6) / 100.0;
            current_B = U16(data, 8) / 1000.0;
            chargeUsed_B = U16(data, 10);
            volts_B = U16(data, 12) / 100.0;
            IsValid_Current_A = U16(data, 2) != ushort.MaxValue;
            IsValid_chargeUsed_A = U16(data, 4) != ushort.MaxValue;
            IsValid_volts_A = U16(data, 6) != ushort.MaxValue;
            IsValid_Current_B = U16(data, 8) != ushort.MaxValue;
            IsValid_chargeUsed_B = U16(data, 10) != ushort.MaxValue;
            IsValid_volts_B = U16(data, 12) != ushort.MaxValue;
        }
    }

    /// <summary>
    /// Six-cell LiPo monitor. Bytes 2-13 cells 1-6 (u16, 0.01 V), 14-15 temperature (s16, 0.1 °C).
    /// </summary>
    public class LipoMonPacket : TelemetryPacket
    {
        public double[] cell { get; set; }
        public double temp_Metric { get; set; }
        public double temp_US => UnitConversion.CelciusToFarhrenheit(temp_Metric);

        public LipoMonPacket(byte[] data) : base(TelemetrySensor.SensorType.Lipomon, data)
        {
            cell = Enumerable.Range(0, 6).Select(i => U16(data, 2 + 2 * i) / 100.0).ToArray();
            temp_Metric = S16(data, 14) / 10.0;
        }
    }

    /// <summary>
    /// Fourteen-cell LiPo monitor. Bytes 2-15 cells 1-14 (u8, 0.02 V).
    /// </summary>
    public class LipoMon14Packet : TelemetryPacket
    {
        public double[] cell { get; set; }

        public LipoMon14Packet(byte[] data) : base(TelemetrySensor.SensorType.Lipomon_14, data)
        {
            cell = Enumerable.Range(0, 14).Select(i => data[2 + i] / 50.0).ToArray();
        }
    }

    /// <summary>
    /// Power box. Bytes 2-3 and 4-5 battery 1 and 2 voltage (u16, 0.01 V), 6-7 and 8-9 battery 1
    /// and 2 capacity used (u16, mAh).
    /// </summary>
    public class PowerBoxPacket : TelemetryPacket
    {
        public double volt1 { get; set; }
        public double volt2 { get; set; }
        public int capacity1 { get; set; }
        public int capacity2 { get; set; }

        public PowerBoxPacket(byte[] data) : base(TelemetrySensor.SensorType.Pbox, data)
        {
            volt1 = U16(data, 2) / 100.0;
            volt2 = U16(data, 4) / 100.0;
            capacity1 = U16(data, 6);
            capacity2 = U16(data, 8);
        }
    }
}
