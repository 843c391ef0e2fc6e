/*
 * Decodes an ESC telemetry packet into raw fields, validity flags and scaled values. The byte[]
 * constructor reads each field at its fixed offset. The properties derive validity and scaled
 * units on every read, with Fahrenheit variants going through UnitConversion. The parameterless
 * constructor leaves every field zero.
 */
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// Speed controller. Bytes 2-3 RPM (u16, 10 rpm), 4-5 input voltage (u16, 0.01 V), 6-7 FET
    /// temperature (u16, 0.1 °C), 8-9 motor current (u16, 0.01 A), 10-11 BEC temperature (u16,
    /// 0.1 °C), 12 BEC current (u8, 0.1 A), 13 BEC voltage (u8, 0.05 V), 14 throttle (u8, 0.5 %),
    /// 15 power output (u8, 0.5 %).
    /// </summary>
    public class ESCPacket : TelemetryPacket
    {
        public ushort RPM_RAW { get; set; }
        public ushort voltsInput_RAW { get; set; }
        public ushort tempFET_RAW { get; set; }
        public ushort currentMotor_RAW { get; set; }
        public ushort tempBEC_RAW { get; set; }
        public byte currentBEC_RAW { get; set; }
        public byte voltsBEC_RAW { get; set; }
        public byte throttle_RAW { get; set; }
        public byte powerOut_RAW { get; set; }

        /// <summary>
        /// All ones marks a missing reading: 0xFFFF for words, 0xFF for bytes. The scaled
        /// properties do not check this flag, so a missing input voltage scales to 655.35 V.
        /// </summary>
        public bool IsValid_RPM_RAW => RPM_RAW != ushort.MaxValue;
        public bool IsValid_voltsInput_RAW => voltsInput_RAW != ushort.MaxValue;
        public bool IsValid_tempFET_RAW => tempFET_RAW != ushort.MaxValue;
        public bool IsValid_currentMotor_RAW => currentMotor_RAW != ushort.MaxValue;
        public bool IsValid_tempBEC_RAW => tempBEC_RAW != ushort.MaxValue;
        public bool IsValid_currentBEC_RAW => currentBEC_RAW != byte.MaxValue;
        public bool IsValid_voltsBEC_RAW => voltsBEC_RAW != byte.MaxValue;
        public bool IsValid_throttle_RAW => throttle_RAW != byte.MaxValue;
        public bool IsValid_powerOut_RAW => powerOut_RAW != byte.MaxValue;

        /// <summary>
        /// A raw 1250 gives 12.50 V.
        /// </summary>
        public double voltsInput => voltsInput_RAW / 100.0;
        public double tempFET => tempFET_RAW / 10.0;
        public double tempFET_Metric => tempFET;
        /// <summary>
        /// Derived from the Celsius value on each read, so it follows any change to tempFET_RAW.
        /// </summary>
        public double tempFET_US => UnitConversion.CelciusToFarhrenheit(tempFET);
        public double currentMotor => currentMotor_RAW / 100.0;
        public double tempBEC_Metric => tempBEC_RAW / 10.0;
        public double tempBEC_US => UnitConversion.CelciusToFarhrenheit(tempBEC_Metric);
        public double currentBEC => currentBEC_RAW / 10.0;
        /// <summary>
        /// Twentieths of a volt, so a raw 100 gives 5.00 V.
        /// </summary>
        public double voltsBEC => voltsBEC_RAW / 20.0;
        /// <summary>
        /// Half-percent steps, so a raw 200 gives 100 %.
        /// </summary>
        public double throttle => throttle_RAW / 2.0;
        public double powerOut => powerOut_RAW / 2.0;

        public ESCPacket()
        {
        }

        public ESCPacket(byte[] data) : base(TelemetrySensor.SensorType.Esc, data)
        {
            // RPM_RAW is kept raw; no scaled RPM property is derived here.
            RPM_RAW = U16(data, 2);
            voltsInput_RAW = U16(data, 4);
            tempFET_RAW = U16(data, 6);
            currentMotor_RAW = U16(data, 8);
            tempBEC_RAW = U16(data, 10);
            // The last four fields are single bytes, and reading data[15] needs an array of at
            // least 16 bytes.
            currentBEC_RAW = data[12];
            voltsBEC_RAW = data[13];
            throttle_RAW = data[14];
            powerOut_RAW = data[15];
        }
    }
}
