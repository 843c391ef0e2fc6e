/*
 * Decodes variometer altitude and its change over six time windows. The constructor stores metric
 * values in tenths-of-a-meter precision. The feet values are derived through UnitConversion on
 * each read.
 */
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// Variometer. Bytes 2-3 altitude (s16, 0.1 m); 4-15 the altitude change over the last
    /// 250, 500, 1000, 1500, 2000 and 3000 ms (s16 each, 0.1 m).
    /// </summary>
    public class VarioPacket : TelemetryPacket
    {
        public double altitude_METRIC { get; set; }
        /// <summary>
        /// Computed on read, so it always follows the stored metric altitude.
        /// </summary>
        public double altitude_US => UnitConversion.MeterToFeets(altitude_METRIC);

        public double delta_0250ms_METRIC { get; set; }
        public double delta_0500ms_METRIC { get; set; }
        public double delta_1000ms_METRIC { get; set; }
        public double delta_1500ms_METRIC { get; set; }
        public double delta_2000ms_METRIC { get; set; }
        public double delta_3000ms_METRIC { get; set; }

        public double delta_0250ms_US => UnitConversion.MeterToFeets(delta_0250ms_METRIC);
        public double delta_0500ms_US => UnitConversion.MeterToFeets(delta_0500ms_METRIC);
        public double delta_1000ms_US => UnitConversion.MeterToFeets(delta_1000ms_METRIC);
        public double delta_1500ms_US => UnitConversion.MeterToFeets(delta_1500ms_METRIC);
        public double delta_2000ms_US => UnitConversion.MeterToFeets(delta_2000ms_METRIC);
        public double delta_3000ms_US => UnitConversion.MeterToFeets(delta_3000ms_METRIC);

        public VarioPacket()
        {
        }

        public VarioPacket(byte[] data) : base(TelemetrySensor.SensorType.Vario_s, data)
        {
            // Signed, so a value below zero stays negative; a raw -25 gives -2.5 m.
            altitude_METRIC = S16(data, 2) / 10.0;
            // The deltas use the same 0.1 m units as altitude, so a raw 12 is +1.2 m over 250 ms.
            delta_0250ms_METRIC = S16(data, 4) / 10.0;
            delta_0500ms_METRIC = S16(data, 6) / 10.0;
            delta_1000ms_METRIC = S16(data, 8) / 10.0;
            delta_1500ms_METRIC = S16(data, 10) / 10.0;
            delta_2000ms_METRIC = S16(data, 12) / 10.0;
            delta_3000ms_METRIC = S16(data, 14) / 10.0;
        }
    }
}
