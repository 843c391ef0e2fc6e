using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Screens that nothing in the app opens, started by their class name through the runner's
    /// start command, and the jobs done on them.
    /// </summary>
    public class StartedScreensTests
    {
        private static string[] FirstStart(params string[] commands) => TestDevice.GiveOverlayPermission.Concat(commands).ToArray();

        /// <summary>
        /// The lap timer opens on a new model, which has no telemetry source, shows that as No
        /// Telemetry, and keeps a manual stopwatch timer on a switch after a restart (the model's
        /// default Inhibit was a value the telemetry choice did not hold, so the screen ended the app
        /// as it opened).
        /// </summary>
        [Fact]
        public void TheLapTimerOpensOnANewModelAndKeepsAManualStopwatch()
        {
            var device = new TestDevice("IX12");

            var first = device.Run(FirstStart("start AirWare.UI.Views.ModelAdjustLapTimerActivity", "screen", "check SwitchEnabled",
                "click TelemetrySpinner/AirWareSpinnerText", "item SpinnerOptions 3", "wait 500", "click ModeSpinner/AirWareSpinnerText",
                "item SpinnerOptions 0", "clickin SwitchSelector/AirWareSpinnerText", "item SpinnerOptions 3", "back",
                "click DashboardModelSetupButton", "back"));
            var second = device.Run("start AirWare.UI.Views.ModelAdjustLapTimerActivity", "screen");

            Assert.Contains("AirWareSpinnerText TextView \"Untranslated_28\"", first);
            Assert.Contains("AirWareSpinnerText TextView \"Manual\"", second);
            Assert.Contains("AirWareSpinnerText TextView \"AirWare_3347_11262\"", second);
        }
    }
}
