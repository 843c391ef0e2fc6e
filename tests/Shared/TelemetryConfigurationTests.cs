/*
 * Round-trips a telemetry configuration through Newtonsoft JSON and checks its Copy. The loaded
 * object must equal the original and keep each sensor slot's concrete configuration class. An
 * equal copy must hash the same, and a copy's dashboard panels must not be shared with the
 * original's.
 */
using Newtonsoft.Json;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;
using Xunit;

namespace Tests.Shared
{
    public class TelemetryConfigurationTests
    {
        [Fact]
        public void StoredConfigurationComesBackWithEachSensorAsItsOwnClass()
        {
            var configuration = new TelemetryConfiguration { Id = "t1", ModelId = "m1" };
            // Slot 0 gets a vario configuration with lift report 3, so the cast after loading
            // shows that the concrete class and its field both survived.
            configuration.SensorConfigurations[0] = new TelemetrySensorConfiguration(new VarioSensorConfiguration { LiftReport = 3 });
            configuration.TelemetryDashboard.Add(new[] { new SensorConfigurationModel { SensorName = "Vario" } }, "page");

            var loaded = JsonConvert.DeserializeObject<TelemetryConfiguration>(JsonConvert.SerializeObject(configuration));

            Assert.Equal(configuration, loaded);
            Assert.Equal(TelemetrySensor.SensorType.Vario_s, loaded.SensorConfigurations[0].SensorType);
            Assert.Equal(3, ((VarioSensorConfiguration)loaded.SensorConfigurations[0].Configuration).LiftReport);
            // The last slot is untouched here, yet it must still come back as a flight log
            // configuration rather than a base or untyped one.
            Assert.IsType<FlightLogSensorConfiguration>(loaded.SensorConfigurations[TelemetryConfiguration.NumberOfTelemetrySlots - 1].Configuration);
        }

        [Fact]
        public void CopyThatEqualsTheOriginalHasItsHashCode()
        {
            var configuration = new TelemetryConfiguration { Id = "t1", ModelId = "m1" };

            var copy = configuration.Copy();

            Assert.Equal(configuration, copy);
            Assert.Equal(configuration.GetHashCode(), copy.GetHashCode());
        }

        [Fact]
        public void CopyDoesNotShareTheDashboardWithTheOriginal()
        {
            var configuration = new TelemetryConfiguration();
            configuration.TelemetryDashboard.Add(new[] { new SensorConfigurationModel { SensorName = "Vario" } }, "page");

            var copy = configuration.Copy();
            // Editing the copy's cell and column weight must leave the original's values
            // unchanged, while the copied panel still carries the name "page".
            copy.TelemetryDashboard.Panels[0].CellMap[0, 0].SensorName = "Rpm";
            copy.TelemetryDashboard.Panels[0].ColumnWeightList[0] = 1;

            Assert.Equal("Vario", configuration.TelemetryDashboard.Panels[0].CellMap[0, 0].SensorName);
            Assert.Equal("page", copy.TelemetryDashboard.Panels[0].Name);
            Assert.NotEqual(1, configuration.TelemetryDashboard.Panels[0].ColumnWeightList[0]);
        }
    }
}
