using System.Text;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// A sensor with one value: voltage (u16, 0.01 V), temperature (s16, 0.1 °C), current (u16,
    /// 0.01 A), airspeed (u16, km/h) or altitude (s16, 0.1 m), in bytes 2-3.
    /// </summary>
    public class SingleValueTelemetryPacket : TelemetryPacket
    {
        public double Value { get; set; }
        public string Units { get; set; }

        public SingleValueTelemetryPacket(TelemetrySensor.SensorType type, byte[] data, double value, string units)
            : base(type, data)
        {
            Value = value;
            Units = units;
        }

        public string GetValueWithUnits()
        {
            return $"{Value} {Units}";
        }
    }

    /// <summary>
    /// RPM, voltage and temperature. Bytes 2-3 RPM (u16, 10 rpm), 4-5 voltage (u16, 0.01 V), 6-7
    /// temperature (s16, 0.1 °C), 8 signal strength (s8, dBm).
    /// </summary>
    public class RpmPacket : TelemetryPacket
    {
        public ushort RPM_RAW { get; set; }
        public bool IsValid_RPM_RAW => RPM_RAW != ushort.MaxValue;
        public bool IsValid_volts { get; set; }
        public double volts { get; set; }
        public bool IsValid_temperature { get; set; }
        public double temperature_Metric { get; set; }
        public double temperature_US => UnitConversion.CelciusToFarhrenheit(temperature_Metric);
        public int dBm { get; set; }

        public RpmPacket(byte[] data) : base(TelemetrySensor.SensorType.Rpm, data)
        {
            RPM_RAW = U16(data, 2);
            IsValid_volts = U16(data, 4) != ushort.MaxValue;
            volts = U16(data, 4) / 100.0;
            IsValid_temperature = S16(data, 6) != short.MinValue;
            temperature_Metric = S16(data, 6) / 10.0;
            dBm = (sbyte)data[8];
        }
    }

    /// <summary>
    /// G-meter. Bytes 2-3, 4-5, 6-7 acceleration on X, Y, Z (s16, 0.01 g).
    /// </summary>
    public class GForcePacket : TelemetryPacket
    {
        public double GForceX { get; set; }
        public double GForceY { get; set; }
        public double GForceZ { get; set; }

        public GForcePacket(byte[] data) : base(TelemetrySensor.SensorType.Gmeter, data)
        {
            GForceX = S16(data, 2) / 100.0;
            GForceY = S16(data, 4) / 100.0;
            GForceZ = S16(data, 6) / 100.0;
        }
    }

    /// <summary>
    /// Stabilizer gains. Bytes 2-4 rate gain, 5-7 heading gain, 8-10 active gain, each for
    /// roll, pitch, yaw (u8, %).
    /// </summary>
    public class AS3XPacket : TelemetryPacket
    {
        public byte gainRoll { get; set; }
        public byte gainPitch { get; set; }
        public byte gainYaw { get; set; }
        public byte headRoll { get; set; }
        public byte headPitch { get; set; }
        public byte headYaw { get; set; }
        public byte activeRoll { get; set; }
        public byte activePitch { get; set; }
        public byte activeYaw { get; set; }

        public AS3XPacket(byte[] data) : base(TelemetrySensor.SensorType.As3x_legacygain, data)
        {
            gainRoll = data[2];
            gainPitch = data[3];
            gainYaw = data[4];
            headRoll = data[5];
            headPitch = data[6];
            headYaw = data[7];
            activeRoll = data[8];
            activePitch = data[9];
            activeYaw = data[10];
        }
    }

    /// <summary>
    /// Lap timer. Byte 2 lap number, 3 gate number, 4-7 last lap time (u32, 0.1 ms).
    /// </summary>
    public class LapTimerPacket : TelemetryPacket
    {
        public byte lapNumber { get; set; }
        public byte gateNumber { get; set; }
        public uint lastLapTime { get; set; }

        public LapTimerPacket(byte[] data) : base(TelemetrySensor.SensorType.Laptimer, data)
        {
            lapNumber = data[2];
            gateNumber = data[3];
            lastLapTime = U32(data, 4);
        }
    }

    /// <summary>
    /// Text generator. Byte 2 the line number (255: clear the screen), 3-15 up to 13 ASCII
    /// characters, zero-padded.
    /// </summary>
    public class TextGenPacket : TelemetryPacket
    {
        public byte lineNumber { get; set; }
        public string Text { get; set; }

        public TextGenPacket(byte[] data) : base(TelemetrySensor.SensorType.Textgen, data)
        {
            lineNumber = data[2];
            Text = Encoding.ASCII.GetString(data, 3, 13).TrimEnd('\0');
        }
    }

    /// <summary>
    /// Video transmitter. Byte 2 band, 3 channel, 4 pit mode, 5 power level (0-based), 6-7
    /// output power (u16, mW).
    /// </summary>
    public class VtxPacket : TelemetryPacket
    {
        public byte Band { get; set; }
        public byte Channel { get; set; }
        public byte Pit { get; set; }
        public byte Power { get; set; }
        public ushort PowerDec { get; set; }

        public VtxPacket(byte[] data) : base(TelemetrySensor.SensorType.Vtx, data)
        {
            Band = data[2];
            Channel = data[3];
            Pit = data[4];
            Power = data[5];
            PowerDec = U16(data, 6);
        }
    }
}
