using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using Shared.StorageModels.Telemetry;
using Xunit;

namespace Tests.AirWareUI
{
    public class TelemetryTests
    {
        /// <summary>
        /// The telemetry handler makes its smart batteries in US units and hands them the model's
        /// unit system when the dashboard loads it; a metric user's battery temperature then reads
        /// in Celsius, though no reading had come yet.
        /// </summary>
        [Fact]
        public void SmartBatteryReadsInTheUnitsSetBeforeItsFirstTemperature()
        {
            var battery = new Battery((byte)ProtocolUnitSystems.US, 0);
            battery.UnitSystem = (byte)ProtocolUnitSystems.Metric;

            var cells = new byte[16];
            cells[2] = 1 << 4;  // bank 1
            cells[3] = 25;      // 25 °C
            for (int i = 4; i < 16; i++)
                cells[i] = 0xFF;
            battery.Process(new SmartBatteryCellPacket(TelemetrySensor.SensorType.Battery_Cells, cells));

            Assert.Equal(25, battery.Temperature.Value);
        }

        /// <summary>
        /// A cells packet whose bank bits read 0 (banks run 1 to 3) is turned down as no bank of
        /// the pack's cells (it was taken as cells -6 to -1 and threw).
        /// </summary>
        [Fact]
        public void SmartBatteryTurnsDownACellsPacketOfBankZero()
        {
            var battery = new Battery((byte)ProtocolUnitSystems.Metric, 0);

            var cells = new byte[16];
            cells[2] = 1;       // cells, bank 0
            cells[3] = 25;      // 25 °C
            for (int i = 4; i < 16; i += 2)
                cells[i + 1] = 0x0F;    // 3.84 V

            Assert.False(battery.Process(new SmartBatteryCellPacket(TelemetrySensor.SensorType.Battery_Cells, cells)));
            Assert.False(battery.Voltage.IsValid);
        }
    }
}
