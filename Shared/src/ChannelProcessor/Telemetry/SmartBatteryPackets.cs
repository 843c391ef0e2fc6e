using System;
using System.Linq;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.ChannelProcessor.Telemetry
{
    /// <summary>
    /// The smart battery packets (flight and receiver battery). Byte 1 is the pack (0 or 1);
    /// byte 2 bits 0-1 give the kind (0 realtime, 1 cells, 2 id, 3 limits), bits 4-5 the cell
    /// bank of a cells packet. A packet whose bytes 3-15 are all 0xFF holds no reading.
    /// </summary>
    public abstract class SmartBatteryPacket : TelemetryPacket
    {
        public bool Is_Valid { get; set; }

        protected SmartBatteryPacket(TelemetrySensor.SensorType type, byte[] data) : base(type, data)
        {
            Is_Valid = data.Skip(3).Any(b => b != 0xFF);
        }
    }

    /// <summary>
    /// Byte 3 temperature (s8, °C), 4-7 discharge current (u32, mA), 8-11 capacity used (u32,
    /// mAh), 12-13 lowest and 14-15 highest cell voltage (u16, mV).
    /// </summary>
    public class SmartBatteryRealtimePacket : SmartBatteryPacket
    {
        public bool Temperature_Is_Valid { get; set; }
        public double Temperature_Metric { get; set; }
        public double Temperature_US => UnitConversion.CelciusToFarhrenheit(Temperature_Metric);
        public bool DischargeCurrent_Is_Valid { get; set; }
        public double DischargeCurrent { get; set; }
        public bool CapacityUsage_Is_Valid { get; set; }
        public int CapacityUsage { get; set; }
        public double LowestCellVoltage { get; set; }
        public double HighestCellVoltage { get; set; }

        public SmartBatteryRealtimePacket(TelemetrySensor.SensorType type, byte[] data) : base(type, data)
        {
            Temperature_Is_Valid = (sbyte)data[3] != sbyte.MinValue;
            Temperature_Metric = (sbyte)data[3];
            DischargeCurrent_Is_Valid = U32(data, 4) != uint.MaxValue;
            DischargeCurrent = U32(data, 4) / 1000.0;
            CapacityUsage_Is_Valid = U32(data, 8) != uint.MaxValue;
            CapacityUsage = (int)U32(data, 8);
            LowestCellVoltage = U16(data, 12) / 1000.0;
            HighestCellVoltage = U16(data, 14) / 1000.0;
        }
    }

    /// <summary>
    /// Byte 3 temperature (s8, °C), 4-15 six cell voltages of the bank (u16, mV); bank 1 holds
    /// cells 1-6, bank 2 cells 7-12, bank 3 cells 13-18.
    /// </summary>
    public class SmartBatteryCellPacket : SmartBatteryPacket
    {
        public class CellVoltage
        {
            public bool Is_Valid { get; set; }
            public double Voltage { get; set; }
        }

        public int CellBank { get; set; }
        public bool Temperature_Is_Valid { get; set; }
        public double Temperature_Metric { get; set; }
        public double Temperature_US => UnitConversion.CelciusToFarhrenheit(Temperature_Metric);
        public CellVoltage[] CellVoltages { get; set; }

        public SmartBatteryCellPacket(TelemetrySensor.SensorType type, byte[] data) : base(type, data)
        {
            CellBank = (data[2] >> 4) & 0x03;
            Temperature_Is_Valid = (sbyte)data[3] != sbyte.MinValue;
            Temperature_Metric = (sbyte)data[3];
            CellVoltages = Enumerable.Range(0, 6).Select(i => U16(data, 4 + 2 * i))
                .Select(mv => new CellVoltage { Is_Valid = mv != ushort.MaxValue, Voltage = mv / 1000.0 }).ToArray();
        }
    }

    /// <summary>
    /// Byte 3 chemistry, 4 manufacturer, 5 cell count, 6-7 charge cycles (u16), 8-15 the pack's
    /// unique id.
    /// </summary>
    public class SmartBatteryIdPacket : SmartBatteryPacket
    {
        public BatteryChemistryTypes Chemistry { get; set; }
        public SmartBatteryManufacturers Manufacturer { get; set; }
        public int CellCount { get; set; }
        public bool Cycles_Is_Valid { get; set; }
        public int Cycles { get; set; }
        public byte[] UniqueId { get; set; }
        public ulong UniqueIdNum => BitConverter.ToUInt64(UniqueId, 0);

        public SmartBatteryIdPacket(TelemetrySensor.SensorType type, byte[] data) : base(type, data)
        {
            Chemistry = (BatteryChemistryTypes)data[3];
            Manufacturer = (SmartBatteryManufacturers)data[4];
            CellCount = data[5];
            Cycles_Is_Valid = U16(data, 6) != ushort.MaxValue;
            Cycles = U16(data, 6);
            UniqueId = data.Skip(8).Take(8).ToArray();
        }
    }

    /// <summary>
    /// Byte 3 lowest and 4 highest working temperature (s8, °C), 5 discharge rating (u8, C), 6-7
    /// full capacity (u16, mAh), 8-9 over-discharge, 10-11 zero-capacity and 12-13 fully charged
    /// cell voltage (u16, mV).
    /// </summary>
    public class SmartBatteryLimitsPacket : SmartBatteryPacket
    {
        public double MinWorkingTemp_Metric { get; set; }
        public double MinWorkingTemp_US => UnitConversion.CelciusToFarhrenheit(MinWorkingTemp_Metric);
        public double MaxWorkingTemp_Metric { get; set; }
        public double MaxWorkingTemp_US => UnitConversion.CelciusToFarhrenheit(MaxWorkingTemp_Metric);
        public double DischargeCurrentRating { get; set; }
        public int FullCapacity { get; set; }
        public double OverDischarge { get; set; }
        public double ZeroCapacity { get; set; }
        public double FullyCharged { get; set; }

        public SmartBatteryLimitsPacket(TelemetrySensor.SensorType type, byte[] data) : base(type, data)
        {
            MinWorkingTemp_Metric = (sbyte)data[3];
            MaxWorkingTemp_Metric = (sbyte)data[4];
            DischargeCurrentRating = data[5];
            FullCapacity = U16(data, 6);
            OverDischarge = U16(data, 8) / 1000.0;
            ZeroCapacity = U16(data, 10) / 1000.0;
            FullyCharged = U16(data, 12) / 1000.0;
        }
    }
}
