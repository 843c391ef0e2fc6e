using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>The telemetry log's triggers and the sensors' warnings (issue 20, items 2-4), each tried as a user does.</summary>
    public class TelemetryLogAndWarningTests
    {
        /// <summary>
        /// Manual logging on a stick or knob trigger (logging below the middle): the throttle stick
        /// moved up leaves the log running, the trigger's own control moved up stops it (the
        /// elevator trigger followed the throttle stick's analog slot, and the left knob, at no slot
        /// of the dashboard's table, ended the dashboard's start).
        /// </summary>
        [Theory]
        [InlineData(14, "ID_ELEVATOR_STICK")]
        [InlineData(20, "ID_LEFT_KNOB")]
        public void AStickOrKnobTriggerFollowsItsOwnControl(int option, string control)
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 4",
                "click FileSettingsButton", "clickin ModeSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "clickin SwitchSelectorControl/SelectedSwitchSpinner/AirWareSpinnerText", "item SpinnerOptions " + option, "back", "back", "back",
                "stick ID_THROTTLE_STICK 80", "wait 1000", "screen", "stick " + control + " 80", "wait 1000", "screen" }).ToArray());

            var screens = output.Split("screen: ");
            Assert.Contains("SDLogIndicator ImageView\n", screens[1]);
            Assert.Contains("SDLogIndicator ImageView gone", screens[2]);
        }
    }
}
