using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// The jobs that answer the transmitter's controls, each moved with the runner's commands on a
    /// new device (stick, switch, trim, press, release, power), and the settings the CP keeps from
    /// one start to the next.
    /// </summary>
    public class TransmitterControlsTests
    {
        /// <summary>The commands that open an entry of the dashboard's model setup menu (Radio setup) at this place.</summary>
        private static string[] Setup(int entry) => new[] { "click DashboardRadioSetupButton", "item GridView " + entry };

        /// <summary>The screen a run printed last.</summary>
        private static string LastScreen(string output) => output.Substring(output.LastIndexOf("screen:"));

        /// <summary>
        /// The range test lowers the power while the bind button is held and raises it again when
        /// it is let go: the button's event must name the bind button (DEV_BTN_B).
        /// </summary>
        [Fact]
        public void TheRangeTestShowsReducedPowerWhileTheBindButtonIsHeld()
        {
            var output = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Concat(Setup(1))
                .Concat(new[] { "press DEV_BTN_B", "screen", "release DEV_BTN_B", "screen" }).ToArray());

            var screens = output.Split("screen: ");
            Assert.Contains("CurrentPowerLevel TextView \"AirWare_15714_11338\"", screens[1]);
            Assert.Contains("CurrentPowerLevel TextView \"AirWare_15715_11340\"", screens[2]);
        }

        /// <summary>
        /// A trim moved on the IX12 shows on the dashboard's trim monitor: the trim event must name
        /// one of the IX12's trims (DIAL1..DIAL10, the device trims).
        /// </summary>
        [Fact]
        public void AnIx12TrimMovedShowsOnTheDashboard()
        {
            var output = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "trim ID_TRIM_AILERON 5", "screen" }).ToArray());

            Assert.Contains("BottomRightTrimLabel TextView \"-10\"", output);
        }

        /// <summary>
        /// A touch report that speaks on touch speaks its text for the switch's position when the
        /// switch's touch sensor is touched: the touch event must name the sensor, and the report
        /// must read the touch stream.
        /// </summary>
        [Fact]
        public void ATouchReportSpeaksWhenItsSensorIsTouched()
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission.Concat(Setup(6)).Concat(new[] { "item GridView 4",
                "click imageButtonPlusLayout", "click ListView/0/imgviewArrow", "click switchAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "click Position0Setting/AirWareSpinnerText", "item SpinnerOptions 1", "click Position0Setting/rvaVoiceAlertEditText",
                "text customKeyboardText TOUCHED", "click customKeyboardOkButton", "back", "back", "back", "back" }).ToArray());

            var output = device.Run("press ID_TOUCH_SWITCH_B", "wait 1000", "release ID_TOUCH_SWITCH_B");

            Assert.Contains("speak: TOUCHED", output);
        }

        /// <summary>
        /// A switch-change report set to speak at the first switch's position 1 speaks when the
        /// switch is moved there: the switch's button event reaches the report.
        /// </summary>
        [Fact]
        public void ASwitchChangeReportSpeaksWhenItsSwitchMoves()
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Concat(Setup(6)).Concat(new[] { "item GridView 2",
                "click imageButtonPlusLayout", "click ListView/0/imgviewArrow", "click switchAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "click Position1Setting/AirWareSpinnerText", "item SpinnerOptions 1", "click Position1Setting/rvaVoiceAlertEditText",
                "text customKeyboardText FLAPS HALF", "click customKeyboardOkButton", "back", "back", "back", "back", "switch SWITCH1 1", "wait 1000" }).ToArray());

            Assert.Contains("speak: FLAPS HALF", output);
        }

        /// <summary>
        /// Calibration takes the throttle stick moved to both ends and back to the centre: the
        /// screen shows the extremes of its raw values, and the save, which checks them, closes it.
        /// </summary>
        [Fact]
        public void CalibrationSavesTheExtremesOfAMovedStick()
        {
            var output = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardSettingsButton", "item GridView 2",
                "stick ID_THROTTLE_STICK -100", "stick ID_THROTTLE_STICK 100", "stick ID_THROTTLE_STICK 0", "screen", "click SaveButton" }).ToArray());

            var stick = LastScreen(output).Split("LeftStickVertical")[1];
            Assert.Contains("MaxValue TextView \"14000\"\n            MinValue TextView \"2000\"", stick);
            Assert.Contains("activity: finish AirWare.UI.Views.CalibrateActivity", output);
        }

        /// <summary>
        /// A model whose start warning is the first switch in position 0: with the CP in its
        /// start-up warning state the warning is shown, and moving the switch away clears it and
        /// ends the warning screen.
        /// </summary>
        [Fact]
        public void AStartWarningClearsWhenItsSwitchIsMoved()
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_OPS_STATE"] = "3" } };
            device.Run(TestDevice.GiveOverlayPermission.Concat(Setup(14)).Concat(new[] { "click SwitchButton", "click imgAddSwitchWarning",
                "clickin switchSelectorSwitchWarning/AirWareSpinnerText", "item SpinnerOptions 3", "click switchSelectorSwitchWarning/SwitchValue0/ToggleButton",
                "back", "back", "back", "back" }).ToArray());

            var output = device.Run("wait 1000", "screen", "switch SWITCH1 1", "wait 1000", "screen");

            var screens = output.Split("screen: ");
            Assert.StartsWith("AirWare.UI.Views.WarningAlertActivity", screens[1]);
            Assert.Contains("warningText TextView \"AirWare_21221_27113: Pos0\"", screens[1]);
            Assert.StartsWith("AirWare.UI.Views.DashboardActivity", screens[2]);
        }

        /// <summary>
        /// Manual telemetry logging on the first switch's position 1 starts when the switch is moved
        /// there: the dashboard shows the logging indicator.
        /// </summary>
        [Fact]
        public void ManualLoggingStartsOnItsSwitch()
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Concat(Setup(4)).Concat(new[] { "click FileSettingsButton",
                "clickin ModeSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "clickin SwitchSelectorControl/AirWareSpinnerText", "item SpinnerOptions 2",
                "click SwitchSelectorControl/SwitchValue1/ToggleButton", "back", "back", "back", "back", "wait 500", "screen", "switch SWITCH1 1", "screen" }).ToArray());

            var screens = output.Split("screen: ");
            Assert.Contains("SDLogIndicator ImageView gone", screens[1]);
            Assert.Contains("SDLogIndicator ImageView\n", screens[2]);
        }

        /// <summary>The power button's double click opens the sleep mode screen.</summary>
        [Fact]
        public void ThePowerButtonsDoubleClickOpensSleepMode()
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Append("power double").ToArray());

            Assert.Contains("activity: start AirWare.UI.Views.RFStateActivity", output);
        }

        /// <summary>The stick mode chosen in System Configuration, which the CP holds, is the same after a restart.</summary>
        [Fact]
        public void TheStickModeIsTheSameAfterARestart()
        {
            var device = new TestDevice("IX12");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardSettingsButton", "item GridView 0",
                "click stickModeSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "back", "wait 1000" }).ToArray());

            var output = device.Run("click DashboardSettingsButton", "item GridView 0", "screen");

            Assert.Contains("stickModeSpinner AirWareSpinner\n      - LinearLayout\n        AirWareSpinnerText TextView \"Three\"", output);
        }

        /// <summary>
        /// The video transmitter screen reads the band and power from the CP when it opens: after a
        /// restart it shows what was sent.
        /// </summary>
        [Fact]
        public void TheVideoTransmitterShowsWhatWasSentAfterARestart()
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSetupButton", "item GridView 6",
                "click vtxBandAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "click vtxPowerAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "click VtxSendButton", "back", "wait 1000" }).ToArray());

            var output = device.Run("click DashboardModelSetupButton", "item GridView 6", "screen");

            Assert.Contains("AirWareSpinnerText TextView \"VTX_Band_Three\"", output);
            Assert.Contains("AirWareSpinnerText TextView \"VTX_Power_Two\"", output);
        }
    }
}
