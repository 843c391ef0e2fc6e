using System;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// A GPS fix, from a location packet, a status packet or both.
    /// Location: bytes 2-5 latitude, 6-9 longitude (s32, 1e-7 degree), 10-11 altitude (s16,
    /// 0.1 m), 12-13 course (u16, 0.1 degree), 14 HDOP (u8, 0.1), 15 flags.
    /// Status: bytes 2-3 ground speed (u16, 0.1 knot), 4-7 UTC time of day (u32, ms), 8 number
    /// of satellites.
    /// </summary>
    public class GPSPacket : TelemetryPacket
    {
        const double KnotsToKmh = 1.852;

        public double latitude { get; set; }
        public double longitude { get; set; }
        public double altitude_Metric { get; set; }
        public double altitude_US => UnitConversion.MeterToFeets(altitude_Metric);
        public double course { get; set; }
        public double HDOP { get; set; }
        public byte GPSflags { get; set; }
        public double speed { get; set; }
        public double speed_Metric => Math.Round(speed * KnotsToKmh, 1);
        public double speed_US => UnitConversion.KmToMiles(speed_Metric);
        public DateTime UTC { get; set; }
        public byte numSats { get; set; }

        public GPSPacket()
        {
        }

        /// <param name="location">a location packet, or null</param>
        /// <param name="status">a status packet, or null</param>
        public GPSPacket(byte[] location, byte[] status)
            : base(location == null ? TelemetrySensor.SensorType.Gps_stats
                    : status == null ? TelemetrySensor.SensorType.Gps_loc : TelemetrySensor.SensorType.GPS,
                location ?? status)
        {
            if (location != null)
            {
                latitude = S32(location, 2) / 1e7;
                longitude = S32(location, 6) / 1e7;
                altitude_Metric = S16(location, 10) / 10.0;
                course = U16(location, 12) / 10.0;
                HDOP = location[14] / 10.0;
                GPSflags = location[15];
            }

            if (status != null)
            {
                speed = U16(status, 2) / 10.0;
                UTC = DateTime.UtcNow.Date.AddMilliseconds(U32(status, 4));
                numSats = status[8];
            }
        }
    }
}
