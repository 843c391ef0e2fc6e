/*
 * Wraps raw GPS and smart-battery bytes in classes that turn them into decoded telemetry packets.
 * GPS location and status arrive as separate raw packets. Decoded alone, each passes null for the
 * other half, and RawGPSPacket pairs them so that one GPSPacket gets both. A smart battery packet
 * chooses its decoded class from the low two bits of byte 2. The receiver-battery subclass reuses
 * that switch and swaps only the sensor types through the Kinds override.
 */
using System.Collections.Generic;
using AirWare.ChannelProcessor.Telemetry;
using Shared.StorageModels.Telemetry;

namespace AirWare.ChannelProcessor.Protocol.RawTelemetry
{
    public class RawGPSLOCPacket : RawTelemetryPacket
    {
        /// <summary>
        /// Only the location half is given; GPSPacket receives null for the status.
        /// </summary>
        public RawGPSLOCPacket(byte[] data) : base(data, d => new GPSPacket(d, null)) { }
    }

    public class RawGPSSTATPacket : RawTelemetryPacket
    {
        public RawGPSSTATPacket(byte[] data) : base(data, d => new GPSPacket(null, d)) { }
    }

    /// <summary>
    /// A location packet and the status packet that followed it, read as one fix.
    /// </summary>
    public class RawGPSPacket : RawTelemetryPacket
    {
        public RawGPSPacket(RawGPSLOCPacket location, RawGPSSTATPacket status)
            : base(location.Data, d => new GPSPacket(d, status.Data)) { }
    }

    /// <summary>
    /// A smart battery packet; <see cref="SmartBatteryPacket"/> gives the layout.
    /// </summary>
    public class RawSmartBatteryPacket : RawTelemetryPacket
    {
        /// <summary>
        /// No decoder lambda is passed, because ToTelemetryPackets below does the decoding itself.
        /// </summary>
        public RawSmartBatteryPacket(byte[] data) : base(data, null) { }

        /// <summary>
        /// Indexed by the masked kind, so its order must match the switch: realtime, cells, id,
        /// limits. A new array is built on every read.
        /// </summary>
        protected virtual TelemetrySensor.SensorType[] Kinds => new[]
        {
            TelemetrySensor.SensorType.Battery_Realtime, TelemetrySensor.SensorType.Battery_Cells,
            TelemetrySensor.SensorType.Battery_Id, TelemetrySensor.SensorType.Battery_Limits
        };

        public override IEnumerable<TelemetryPacket> ToTelemetryPackets()
        {
            // Masking with 0x03 keeps kind in 0 to 3, so Kinds[kind] is never out of range; for
            // example, byte 2 = 0x06 gives 2, the id packet.
            var kind = Data[2] & 0x03;
            var type = Kinds[kind];
            switch (kind)
            {
                case 0:
                    yield return new SmartBatteryRealtimePacket(type, Data);
                    break;
                case 1:
                    yield return new SmartBatteryCellPacket(type, Data);
                    break;
                case 2:
                    yield return new SmartBatteryIdPacket(type, Data);
                    break;
                // After the mask only kind 3 can reach here, the limits packet.
                default:
                    yield return new SmartBatteryLimitsPacket(type, Data);
                    break;
            }
        }
    }

    /// <summary>
    /// A smart battery packet of the receiver battery.
    /// </summary>
    public class RawSmartRxBatteryPacket : RawSmartBatteryPacket
    {
        public RawSmartRxBatteryPacket(byte[] data) : base(data) { }

        /// <summary>
        /// Same order as the base array, so the inherited switch yields the same packet classes
        /// tagged with receiver-battery sensor types.
        /// </summary>
        protected override TelemetrySensor.SensorType[] Kinds => new[]
        {
            TelemetrySensor.SensorType.RXBattery_Realtime, TelemetrySensor.SensorType.RXBattery_Cells,
            TelemetrySensor.SensorType.RXBattery_Id, TelemetrySensor.SensorType.RXBattery_Limits
        };
    }
}
