using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Faults of the screens' layouts, seen on a started device: views that the screen's code
    /// hides, or looks up only in a row, showed on the screen.
    /// </summary>
    public class LayoutFaultTests : IClassFixture<StartedDevices>
    {
        private readonly StartedDevices _devices;

        public LayoutFaultTests(StartedDevices devices) { _devices = devices; }

        /// <summary>
        /// The IX12's trim setup shows no top trims, which it does not have (their two rows showed,
        /// unnamed, and could be set).
        /// </summary>
        [Fact]
        public void TheIX12TrimSetupShowsNoTopTrims()
        {
            var output = _devices.IX12.Run("click DashboardRadioSetupButton", "item GridView 7", "screen");

            Assert.EndsWith(" gone", TestDevice.Shown(output, "leftTopControl"));
            Assert.EndsWith(" gone", TestDevice.Shown(output, "rightTopControl"));
        }
    }
}
