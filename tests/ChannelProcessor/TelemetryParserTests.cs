/*
 * Builds 16-byte telemetry packets by hand, pins them and decodes them through TelemetryParser and
 * ToTelemetryPacket, the path native telemetry takes. Each test checks the scaled values and the
 * validity flags that the screens rely on. GPS is the one case built from two packets: a location
 * packet and a status packet are joined in RawGPSPacket before conversion. A packet id with no
 * parser of its own must give null.
 */
using System;
using System.Runtime.InteropServices;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using AirWare.ChannelProcessor.Telemetry;
using IXInterface.Constants;
using Xunit;

namespace Tests.ChannelProcessor
{
    public class TelemetryParserTests
    {
        /// <summary>
        /// Hands the parser a native 16-byte packet, as the CP's telemetry callback does.
        /// </summary>
        internal static RawTelemetryPacket Parse(PacketId id, params (int offset, byte[] value)[] fields)
        {
            // Bytes 0 and 1 are set before the fields, so every field offset used by the tests
            // starts at 2 or later.
            var data = new byte[RawTelemetryPacket.PacketLength];
            data[0] = (byte)id;
            data[1] = 0xFF;
            // BitConverter writes in the machine's byte order; the offsets are byte positions
            // within the packet.
            foreach (var (offset, value) in fields)
                value.CopyTo(data, offset);
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return TelemetryParser.ParsePacket(id, handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        [Fact]
        public void GpsLocationAndStatusMakeOneFix()
        {
            // Latitude 473977420 and longitude -85302510 are read in units of 1e-7 degrees, giving
            // 47.397742 and -8.530251; altitude 1234 becomes 123.4 and course 2705 becomes 270.5.
            var location = (RawGPSLOCPacket)Parse(PacketId.Gps_loc, (2, BitConverter.GetBytes(473977420)),
                (6, BitConverter.GetBytes(-85302510)), (10, BitConverter.GetBytes((short)1234)), (12, BitConverter.GetBytes((ushort)2705)));
            // Status holds the speed 500 (shown as 92.6), the time 3723000 ms (which is 1:02:03
            // UTC) and the satellite count 9.
            var status = (RawGPSSTATPacket)Parse(PacketId.Gps_stats, (2, BitConverter.GetBytes((ushort)500)),
                (4, BitConverter.GetBytes(3723000u)), (8, new byte[] { 9 }));

            var fix = (GPSPacket)new RawGPSPacket(location, status).ToTelemetryPacket();

            Assert.Equal(47.397742, fix.latitude, 6);
            Assert.Equal(-8.530251, fix.longitude, 6);
            Assert.Equal(123.4, fix.altitude_Metric, 6);
            Assert.Equal(270.5, fix.course, 6);
            Assert.Equal(92.6, fix.speed_Metric, 6);
            Assert.Equal(new TimeSpan(1, 2, 3), fix.UTC.TimeOfDay);
            Assert.Equal(9, fix.numSats);
        }

        [Fact]
        public void VarioGivesAltitudeAndClimbInBothUnits()
        {
            // Altitude 1005 becomes 100.5 m; climb -5 becomes -0.5 m, and -1.6 in US units,
            // rounded to one decimal.
            var vario = (VarioPacket)Parse(PacketId.Vario_s, (2, BitConverter.GetBytes((short)1005)),
                (4, BitConverter.GetBytes((short)-5))).ToTelemetryPacket();

            Assert.Equal(100.5, vario.altitude_METRIC, 6);
            Assert.Equal(-0.5, vario.delta_0250ms_METRIC, 6);
            Assert.Equal(-1.6, vario.delta_0250ms_US, 6);
        }

        [Fact]
        public void FlightPackShowsCurrentAndChargeAndMarksAMissingTemperature()
        {
            // Current 123 becomes 12.3 A, and the charge 1500 passes unscaled; short.MinValue in
            // the temperature field marks that reading invalid while the current stays valid.
            var pack = (FlightPackmAhPacket)Parse(PacketId.Fp_mah, (2, BitConverter.GetBytes((ushort)123)),
                (4, BitConverter.GetBytes((ushort)1500)), (6, BitConverter.GetBytes(short.MinValue))).ToTelemetryPacket();

            Assert.Equal(12.3, pack.current_A, 6);
            Assert.Equal(1500, pack.chargeUsed_A);
            Assert.True(pack.IsValid_Current_A);
            Assert.False(pack.IsValid_temp_A);
        }

        [Fact]
        public void TurbinePacketsGiveWhatTheTurbinePageShows()
        {
            // Status 4 and throttle 75 are single bytes; the voltages 1240 and 350 become 12.4 and
            // 3.5, RPM passes as is, and EGT 6505 becomes 650.5.
            var turbine = (JetcatPacket)Parse(PacketId.Jetcat, (2, new byte[] { 4, 75 }), (4, BitConverter.GetBytes((ushort)1240)),
                (6, BitConverter.GetBytes((ushort)350)), (8, BitConverter.GetBytes(112000u)), (12, BitConverter.GetBytes((short)6505)),
                (14, new byte[] { 2 })).ToTelemetryPacket();
            // A fuel flow of ushort.MaxValue comes out as -1, while the 1800 mL left in the tank
            // passes unchanged.
            var fuel = (Jetcat2Packet)Parse(PacketId.Jetcat_2, (2, BitConverter.GetBytes(ushort.MaxValue)),
                (4, BitConverter.GetBytes(1800u))).ToTelemetryPacket();

            Assert.Equal(4, turbine.Status);
            Assert.Equal(75, turbine.Throttle);
            Assert.Equal(12.4, turbine.PackVoltage, 6);
            Assert.Equal(3.5, turbine.PumpVoltage, 6);
            Assert.Equal(112000u, turbine.RPM);
            Assert.Equal(650.5, turbine.EGT_Metric, 6);
            Assert.Equal(2, turbine.offCondition);
            Assert.Equal(-1, fuel.FuelFlowRateMLMin);
            Assert.Equal(1800, fuel.RestFuelVolumeInTankML);
        }

        [Fact]
        public void Alpha6MarksHeadingHoldPerAxis()
        {
            // Volts 740 becomes 7.4; the bytes at offset 4 give gainPitch 40 at offset 6, and the
            // flag byte 0x06 (bits 1 and 2 set, bit 0 clear) leaves roll heading hold off while
            // pitch and yaw are on; attitude -125 becomes -12.5.
            var alpha6 = (Alpha6Packet)Parse(PacketId.Alpha6, (2, BitConverter.GetBytes((ushort)740)), (4, new byte[] { 1, 30, 40, 50, 0x06 }),
                (9, BitConverter.GetBytes((short)-125))).ToTelemetryPacket();

            Assert.Equal(7.4, alpha6.volts, 6);
            Assert.Equal(40, alpha6.gainPitch);
            Assert.False(alpha6.headingHoldRoll);
            Assert.True(alpha6.headingHoldPitch);
            Assert.True(alpha6.headingHoldYaw);
            Assert.Equal(-12.5, alpha6.attRoll, 6);
        }

        [Fact]
        public void PacketWithoutParserIsNull()
        {
            Assert.Null(Parse(PacketId.Fuel));
            // The id still maps to the base packet type, yet parsing yields no packet.
            Assert.Equal(typeof(RawTelemetryPacket), TelemetryParser.GetDataStructureTypeFromId(PacketId.Fuel));
        }
    }
}
