/*
 * Maps telemetry packet ids to raw packet classes and builds instances from native memory.
 * ParsePacket copies a fixed-length block from an unmanaged pointer into a managed array. It then
 * creates the mapped class by reflection, passing that array to its constructor.
 * GetDataStructureTypeFromId exposes the same mapping to callers that need only the type. This
 * dictionary is the only registry here, so a new sensor needs an entry as well as a raw class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IXInterface.Constants;

namespace AirWare.ChannelProcessor.Protocol.RawTelemetry
{
    /// <summary>
    /// Turns the native telemetry callback's packet into the packet class of its sensor.
    /// </summary>
    public static class TelemetryParser
    {
        /// <summary>
        /// Never changed after static initialization. Every value must have a public constructor
        /// taking byte[], which Activator.CreateInstance relies on below.
        /// </summary>
        private static readonly Dictionary<PacketId, Type> DataStructureTypes = new Dictionary<PacketId, Type>
        {
            { PacketId.Voltage, typeof(RawVoltagePacket) },
            { PacketId.Temperature, typeof(RawTemperaturePacket) },
            { PacketId.Amps, typeof(RawAmpsPacket) },
            { PacketId.Pbox, typeof(RawPowerBoxPacket) },
            { PacketId.Laptimer, typeof(RawLapTimerPacket) },
            { PacketId.Textgen, typeof(RawTextGenPacket) },
            { PacketId.Vtx, typeof(RawVtxPacket) },
            { PacketId.Airspeed, typeof(RawAirspeedPacket) },
            { PacketId.Altitude, typeof(RawAltitudePacket) },
            { PacketId.Gmeter, typeof(RawGForcePacket) },
            { PacketId.Jetcat, typeof(RawJetcatPacket) },
            { PacketId.Jetcat_2, typeof(RawJetcat2Packet) },
            { PacketId.Gyro, typeof(RawGyroPacket) },
            { PacketId.Alpha6, typeof(RawAlpha6Packet) },
            { PacketId.Gps_loc, typeof(RawGPSLOCPacket) },
            { PacketId.Gps_stats, typeof(RawGPSSTATPacket) },
            { PacketId.Rx_mah, typeof(RawRxPackmAhPacket) },
            { PacketId.As3x_legacygain, typeof(RawAS3XPacket) },
            { PacketId.Esc, typeof(RawESCPacket) },
            { PacketId.Fp_mah, typeof(RawFlightPackmAhPacket) },
            { PacketId.Lipomon, typeof(RawLipoMonPacket) },
            { PacketId.Lipomon_14, typeof(RawLipoMon14Packet) },
            { PacketId.Vario_s, typeof(RawVarioPacket) },
            { PacketId.Smart_Battery, typeof(RawSmartBatteryPacket) },
            { PacketId.Smart_Battery_RX, typeof(RawSmartRxBatteryPacket) },
            { PacketId.User_16su, typeof(RawUserDefined1Packet) },
            { PacketId.User_16su32u, typeof(RawUserDefined2Packet) },
            { PacketId.User_16su32s, typeof(RawUserDefined3Packet) },
            { PacketId.User_16u32su, typeof(RawUserDefined4Packet) },
            { PacketId.Rpm, typeof(RawRpmPacket) },
            { PacketId.Qos, typeof(RawQosPacket) },
        };

        /// <summary>
        /// The packet class for a packet id; <see cref="RawTelemetryPacket"/> itself for an id
        /// with no parser, which no packet ever has.
        /// </summary>
        public static Type GetDataStructureTypeFromId(PacketId id)
        {
            // Returns the base type instead of null, so callers always get a Type.
            return DataStructureTypes.TryGetValue(id, out var type) ? type : typeof(RawTelemetryPacket);
        }

        /// <summary>
        /// Reads the 16 native bytes at <paramref name="payload"/>; null for an id with no parser.
        /// </summary>
        public static RawTelemetryPacket ParsePacket(PacketId id, IntPtr payload)
        {
            // A null pointer and an unmapped id both return null before any memory is read.
            if (payload == IntPtr.Zero || !DataStructureTypes.TryGetValue(id, out var type))
            {
                return null;
            }

            // The array is always PacketLength long, whatever the id.
            var data = new byte[RawTelemetryPacket.PacketLength];
            // Marshal.Copy does no bounds check on the native side, so the pointer must reference
            // at least PacketLength readable bytes.
            Marshal.Copy(payload, data, 0, data.Length);
            // CreateInstance picks the constructor by argument type. A mapped class without a
            // public byte[] constructor throws MissingMethodException here.
            return (RawTelemetryPacket)Activator.CreateInstance(type, data);
        }
    }
}
