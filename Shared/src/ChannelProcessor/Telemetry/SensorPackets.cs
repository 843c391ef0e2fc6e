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

    /// <summary>
    /// Turbine, first packet. Byte 2 status, 3 throttle (u8, %), 4-5 pack voltage (u16, 0.01 V),
    /// 6-7 pump voltage (u16, 0.01 V), 8-11 RPM (u32), 12-13 exhaust gas temperature (s16, 0.1
    /// °C), 14 off condition.
    /// </summary>
    public class JetcatPacket : TelemetryPacket
    {
        public byte Status { get; set; }
        public byte Throttle { get; set; }
        public double PackVoltage { get; set; }
        public double PumpVoltage { get; set; }
        public uint RPM { get; set; }
        public double EGT_Metric { get; set; }
        public double EGT_US => UnitConversion.CelciusToFarhrenheit(EGT_Metric);
        public byte offCondition { get; set; }

        public JetcatPacket(byte[] data) : base(TelemetrySensor.SensorType.Jetcat, data)
        {
            Status = data[2];
            Throttle = data[3];
            PackVoltage = U16(data, 4) / 100.0;
            PumpVoltage = U16(data, 6) / 100.0;
            RPM = U32(data, 8);
            EGT_Metric = S16(data, 12) / 10.0;
            offCondition = data[14];
        }
    }

    /// <summary>
    /// Turbine, second packet. Bytes 2-3 fuel flow (u16, mL/min), 4-7 fuel left in the tank (u32,
    /// mL); -1 where the field holds no reading.
    /// </summary>
    public class Jetcat2Packet : TelemetryPacket
    {
        public int FuelFlowRateMLMin { get; set; }
        public long RestFuelVolumeInTankML { get; set; }

        public Jetcat2Packet(byte[] data) : base(TelemetrySensor.SensorType.Jetcat_2, data)
        {
            FuelFlowRateMLMin = U16(data, 2) == ushort.MaxValue ? -1 : U16(data, 2);
            RestFuelVolumeInTankML = U32(data, 4) == uint.MaxValue ? -1 : U32(data, 4);
        }
    }

    /// <summary>
    /// Alpha-6 stabilizer. Bytes 2-3 voltage (u16, 0.01 V), 4 flight state, 5-7 gain for roll,
    /// pitch, yaw (u8, %), 8 heading hold (bit 0 roll, 1 pitch, 2 yaw), 9-14 attitude roll, pitch,
    /// yaw (s16 each, 0.1 °).
    /// </summary>
    public class Alpha6Packet : TelemetryPacket
    {
        public double volts { get; set; }
        public byte state_FM { get; set; }
        public byte gainRoll { get; set; }
        public byte gainPitch { get; set; }
        public byte gainYaw { get; set; }
        public bool headingHoldRoll { get; set; }
        public bool headingHoldPitch { get; set; }
        public bool headingHoldYaw { get; set; }
        public double attRoll { get; set; }
        public double attPitch { get; set; }
        public double attYaw { get; set; }

        public Alpha6Packet(byte[] data) : base(TelemetrySensor.SensorType.Alpha6, data)
        {
            volts = U16(data, 2) / 100.0;
            state_FM = data[4];
            gainRoll = data[5];
            gainPitch = data[6];
            gainYaw = data[7];
            headingHoldRoll = (data[8] & 0x01) != 0;
            headingHoldPitch = (data[8] & 0x02) != 0;
            headingHoldYaw = (data[8] & 0x04) != 0;
            attRoll = S16(data, 9) / 10.0;
            attPitch = S16(data, 11) / 10.0;
            attYaw = S16(data, 13) / 10.0;
        }
    }

    /// <summary>
    /// Gyroscope. Bytes 2-3, 4-5, 6-7 rate on X, Y, Z (s16, °/s); 8-9, 10-11, 12-13 the largest
    /// rate on each (s16, °/s).
    /// </summary>
    public class GyroPacket : TelemetryPacket
    {
        public int gyroX { get; set; }
        public int gyroY { get; set; }
        public int gyroZ { get; set; }
        public int maxGyroX { get; set; }
        public int maxGyroY { get; set; }
        public int maxGyroZ { get; set; }

        public GyroPacket(byte[] data) : base(TelemetrySensor.SensorType.Gyro, data)
        {
            gyroX = S16(data, 2);
            gyroY = S16(data, 4);
            gyroZ = S16(data, 6);
            maxGyroX = S16(data, 8);
            maxGyroY = S16(data, 10);
            maxGyroZ = S16(data, 12);
        }
    }
}
