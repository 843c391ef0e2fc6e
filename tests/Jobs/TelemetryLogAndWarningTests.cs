using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>The telemetry log's triggers and the sensors' warnings, each tried as a user does.</summary>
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

        /// <summary>
        /// A maximum set on the altimeter's, the airspeed sensor's or the current sensor's screen
        /// below what the sensor sends: back on the dashboard the warning is spoken and shown (the
        /// screens set it on attributes the warning processor never checked).
        /// </summary>
        [Theory]
        [InlineData(8, "1200D204000000000000000000000000", "ALTITUDE", "404.9")]
        [InlineData(7, "11004800000000000000000000000000", "AIRSPEED", "44.7")]
        [InlineData(2, "0300E803000000000000000000000000", "CURRENT", "10")]
        public void AReadingOverTheMaximumSetIsSpokenAndShown(int sensorType, string packet, string name, string reading)
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_TELEMETRY"] = packet } };
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardSettingsButton", "item GridView 0", "check switchTelemetryWarningPopup" }).ToArray());

            var output = device.Run("click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton", "wait 1000", "item GridView 4", "item GridView 0",
                "item GridView " + sensorType, "text maxControl/nteEditText 1", "done maxControl/nteEditText", "click SaveButton", "back", "back", "wait 7000", "screen");

            Assert.Contains("speak: " + name + " " + reading, output);
            Assert.Contains("warningText TextView \"" + name + " : " + reading, output);
        }

        /// <summary>
        /// On the IX20, the radio the comms service turns on as the screen comes on starts the
        /// automatic log (the IX20's channel processor never told the dashboard of the new RF state).
        /// </summary>
        [Fact]
        public void RfTurnedOnAtScreenOnStartsTheIX20sAutomaticLog()
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "screen", "broadcast android.intent.action.SCREEN_OFF",
                "wait 2000", "broadcast android.intent.action.SCREEN_ON", "wait 2000", "screen" }).ToArray());

            var screens = output.Split("screen: ");
            Assert.Contains("SDLogIndicator ImageView gone", screens[1]);
            Assert.Contains("SDLogIndicator ImageView\n", screens[2]);
        }

        /// <summary>
        /// On the IX12, switch D set as Flight Mode Setup's switch A and its position 1 given flight
        /// mode 2: moved there and back, the dashboard names flight mode 2, then 1 (the CP stand-in
        /// worked out no flight mode and sent no change, so only flight mode 1 was ever named).
        /// </summary>
        [Fact]
        public void AFlightModeSwitchMovedChangesTheDashboardsFlightMode()
        {
            var output = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 8",
                "clickin SwitchASelector/AirWareSpinnerText", "item SpinnerOptions 4", "switch DEVID_B2 1", "wait 300",
                "clickin DesiredFlightModeSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "wait 300", "back", "back", "wait 1000",
                "switch DEVID_B2 0", "wait 1000", "screen", "switch DEVID_B2 1", "wait 1000", "screen" }).ToArray());

            var screens = output.Split("screen: ");
            Assert.Contains("FlightMode TextView \"Flight_Mode_1_Name\"", screens[1]);
            Assert.Contains("FlightMode TextView \"Flight_Mode_2_Name\"", screens[2]);
        }
    }
}
