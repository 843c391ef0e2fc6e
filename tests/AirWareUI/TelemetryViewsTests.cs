/*
 * Checks the telemetry defaults' display names for the gyro maximum attributes, so that the X and
 * Z maxima are each named after their own axis.
 */
using AirWare.UI.Views.Audio_Events;
using Shared.StorageModels.Telemetry.Configuration;
using Xunit;

namespace Tests.AirWareUI
{
    /// <summary>The telemetry and audio event screens' own tables and rules.</summary>
    public class TelemetryViewsTests
    {
        [Fact]
        public void EachGyroMaximumIsNamedForItsAxis()
        {
            var defaults = TelemetryDefaults.GetInstance();

            Assert.Equal("GYRO X Max", defaults.GetDisplayName(TeleAttributes.GyroMaxX));
            Assert.Equal("GYRO Z Max", defaults.GetDisplayName(TeleAttributes.GyroMaxZ));
        }
    }
}
