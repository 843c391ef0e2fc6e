using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Flying from the dashboard: its pages, telemetry, warnings, volume, sleep mode and logging.
    /// </summary>
    public class DashboardTests
    {
        // Sensor packets (SG3_TELEMETRY): a turbine (status 5, 75 %, 8.4 V pack, 1.2 V pump,
        // 120000 RPM, EGT 650 °C; 250 mL/min, 1500 mL left), an Alpha-6 (gains 40/50/60, heading
        // hold on roll and yaw, attitude 12.5/-3/90 °), a gyroscope (15/-20/5 °/s) and an
        // altimeter (123.4 m).
        private const string Turbine = "1500054B48037800C0D4010064190000,1900FA00DC0500000000000000000000";
        private const string Alpha6 = "2400E4020128323C057D00E2FF840300", Gyro = "1A000F00ECFF050078005A002D000000";
        private const string Altimeter = "1200D204000000000000000000000000";
        // A voltage sensor (12 V); a smart battery (its real-time packet).
        private const string Volts = "0100B004000000000000000000000000", SmartBattery = "420000102003B0040000000000000000";

        /// <summary>A new device's first start, then RF on from the model setup menu's sleep mode screen.</summary>
        private static readonly string[] StartWithRfOn = TestDevice.GiveOverlayPermission
            .Concat(new[] { "click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton" }).ToArray();

        private static string Run(TestDevice device, params string[] commands) => device.Run(StartWithRfOn.Concat(commands).ToArray());

        [Fact]
        public void TheServoMonitorShowsTheOutputsOfTheMonitoredChannels()
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "tab DashboardTabLayout 1", "wait 1500", "screen" }).ToArray());

            Assert.Equal(10, Regex.Matches(output, @"Servo\d+ ChannelMonitorControl\n").Count);
            Assert.Equal(10, Regex.Matches(output, "ChannelMonitorValue TextView \"0\"").Count);
        }

        /// <summary>
        /// The telemetry screen's auto-configuration finds the sensors on the model (turbine,
        /// Alpha-6, gyroscope); each then has its dashboard page with its readings.
        /// </summary>
        [Fact]
        public void AutoConfiguredSensorsShowTheirReadingsOnTheirPages()
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_TELEMETRY"] = string.Join(",", Turbine, Alpha6, Gyro) } };

            var output = Run(device, "wait 1000", "item GridView 4", "click AutoConfig", "wait 11000", "click HeaderBarBackButton",
                "click HeaderBarBackButton", "wait 1500", "tab DashboardTabLayout 5", "wait 2500", "screen", "tab DashboardTabLayout 7", "wait 2500", "screen");

            foreach (var reading in new[] { "RPMLabel TextView \"120000\"", "PackLabel TextView \"8.4 V\"", "FuelLabel TextView \"1500 mL\"",
                "FlowLabel TextView \"250 mL/M\"", "RollGainLabel TextView \"40 H\"", "PitchGainLabel TextView \"50\"",
                "PitchAttitudeLabel TextView \"-3 Deg\"", "YawGyroLabel TextView \"5\"" })
                Assert.Contains(reading, output);
        }

        /// <summary>The auto-configuration finds a smart battery on the model and puts it in the first slot.</summary>
        [Fact]
        public void AutoConfigurationPutsASmartBatteryInTheFirstSlot()
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_TELEMETRY"] = SmartBattery } };

            var output = Run(device, "wait 1000", "item GridView 4", "click AutoConfig", "wait 11000", "screen");

            Assert.Contains("CellTitle TextView \"1: SmartBattery\"", output);
        }

        /// <summary>
        /// A long press on the telemetry indicator resets the flight data: the min/max page, which
        /// held the altimeter's reading, is empty again.
        /// </summary>
        [Fact]
        public void TheTelemetryResetClearsTheMinMaxPage()
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_TELEMETRY"] = Altimeter } };

            var output = Run(device, "back", "wait 2500", "tab DashboardTabLayout 4", "wait 500", "screen",
                "longclick TelemetryPlaceholder", "click DialogButtonRight", "screen");

            var screens = output.Split("screen: ");
            Assert.Contains("minLabel4 TextView \"404.9 ft\"", screens[1]);
            Assert.Contains("toast: Toast_TelemetryReset", screens[1]);
            Assert.Contains("minLabel4 TextView \"--- ft\"", screens[2]);
        }

        /// <summary>
        /// A maximum set on the voltage sensor's screen below what the sensor sends: back on the
        /// dashboard the warning speaks the voltage and, with warning pop-ups on, shows it.
        /// </summary>
        [Fact]
        public void AVoltageOverTheMaximumSetIsSpokenAndShown()
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_TELEMETRY"] = Volts } };
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardSettingsButton", "item GridView 0", "check switchTelemetryWarningPopup" }).ToArray());

            var output = device.Run("click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton", "wait 1000", "item GridView 4", "item GridView 0",
                "item GridView 0", "text maxControl/nteEditText 10", "done maxControl/nteEditText", "click SaveButton", "back", "back", "wait 7000", "screen");

            Assert.Contains("speak: VOLTAGE 12", output);
            Assert.Contains("warningText TextView \"VOLTAGE : 12", output);
        }

        /// <summary>
        /// A model whose preflight checklist runs each time: with the CP in its checklist state, the
        /// dashboard shows the checklist, and checking its item returns to the dashboard.
        /// </summary>
        [Fact]
        public void TheModelStartChecklistRunsUntilItsItemsAreChecked()
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_OPS_STATE"] = "5" } };
            device.Run(TestDevice.GiveOverlayPermission);
            var file = Directory.GetFiles(device.Files("ISPM"), "*.json").Single();
            var model = JObject.Parse(File.ReadAllText(file));
            model["AudioEvent"]["PreflightCheckLists"]["Execute"] = 2;
            model["AudioEvent"]["PreflightCheckLists"]["CReports"] = JArray.Parse("[{_Enabled: true, _IContent: {type: 2, data: 'FUEL TANK FULL'}}]");
            File.WriteAllText(file, model.ToString());

            var output = device.Run("wait 500", "screen", "check Chk", "screen");

            var screens = output.Split("screen: ");
            Assert.StartsWith("AirWare.UI.Views.Dialogs.CreateModelPreflightsActivity", screens[1]);
            Assert.Contains("Chk CheckBox \"FUEL TANK FULL\" unchecked", screens[1]);
            Assert.StartsWith("AirWare.UI.Views.DashboardActivity", screens[2]);
        }

        /// <summary>The dashboard's sound button sets the volume, which the next start keeps.</summary>
        [Fact]
        public void TheVolumeSetFromTheDashboardIsKept()
        {
            var device = new TestDevice("IX20");

            var first = device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardSoundButton", "progress VolumeSeekBar 45" }).ToArray());
            var second = device.Run("click DashboardSoundButton", "screen");

            Assert.Contains(": 45%", first);
            Assert.Contains("VolumeSeekBar SeekBar 45/100", second);
        }

        /// <summary>RF on from the sleep mode screen brings the telemetry pages; RF off takes them away.</summary>
        [Fact]
        public void SleepModeTurnsRfAndWithItTheTelemetryPagesOnAndOff()
        {
            var output = Run(new TestDevice("IX20"), "back", "wait 2500", "screen", "click DashboardRadioSetupButton", "item GridView 17", "click RfOffButton", "back", "screen");

            var screens = output.Split("screen: ");
            Assert.Contains("DashboardTabLayout TabLayout [*Untranslated_26, AirWare_28414_65640, Telemetry, Untranslated_31, Untranslated_29]", screens[1]);
            Assert.Contains("DashboardTabLayout TabLayout [*Untranslated_26, AirWare_28414_65640]", screens[2]);
        }

        /// <summary>
        /// With RF on, the automatic log of the day records the model's session and its telemetry
        /// packets; the SD indicator shows while it runs.
        /// </summary>
        [Fact]
        public void TheAutomaticLogRecordsTheTelemetryWhileRfIsOn()
        {
            var device = new TestDevice("IX20");

            var output = Run(device, "back", "wait 2500", "screen");

            Assert.Contains("SDLogIndicator ImageView\n", output);
            var log = File.ReadAllBytes(Directory.GetFiles(Path.Combine(device.Folder, "sdcard", "Download", "AutoLog"), "Model_*.tlm").Single());
            Assert.Contains("Model", System.Text.Encoding.ASCII.GetString(log));
            Assert.True(Enumerable.Range(0, log.Length - 1).Count(i => log[i] == 0x7F && log[i + 1] == 0xFF) >= 2);
        }

        /// <summary>
        /// Half a minute after the dashboard opens, the battery alarm checks the transmitter's
        /// battery; at 0 %, below the alarm's 10 %, and not charging, it speaks its message.
        /// </summary>
        [Fact]
        public void AnEmptyTransmitterBatteryIsSpoken()
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Append("wait 31500").ToArray());

            Assert.Contains("speak: Transmitter Battery Low", output);
        }

        /// <summary>
        /// With RF on, the model select button asks to turn RF off; the back key closes that dialog
        /// and the button works again (it stayed disabled).
        /// </summary>
        [Fact]
        public void TheModelSelectButtonWorksAgainAfterTheRfOffDialogIsClosedWithBack()
        {
            var output = Run(new TestDevice("IX20"), "back", "wait 1000", "click DashboardModelSelect", "back", "screen");

            Assert.Contains("dialog: dismiss AirWareDialog", output);
            Assert.Equal("DashboardModelSelect TextView \"Model\"", TestDevice.Shown(output, "DashboardModelSelect"));
        }
    }
}
