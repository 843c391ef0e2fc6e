using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>Faults found on the bind, telemetry and model type paths and mended.</summary>
    public class TelemetryAndTypeFaultTests
    {
        private readonly TestDevice _device = new TestDevice("IX20");

        /// <summary>
        /// A bind that succeeds is spoken and shown as a success only (the bind watch handed the
        /// dialog the in-between binding state, which it took for a failure: "BIND FAILED", then
        /// the success).
        /// </summary>
        [Fact]
        public void ASuccessfulBindIsNotFirstReportedAsFailed()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 16",
                "longclick DialogButtonRight", "wait 6000" }).ToArray());

            Assert.Contains("speak: BIND COMPLETE", output);
            Assert.DoesNotContain("speak: BIND FAILED", output);
        }

        /// <summary>
        /// Manual telemetry logging with the right knob as its trigger: the dashboard starts and
        /// watches the knob's analog slot (the trigger table was keyed by names numbered as new
        /// values, so the knob picked was not in it and every start threw KeyNotFoundException).
        /// </summary>
        [Fact]
        public void AKnobAsTheManualLogTriggerLetsTheDashboardStart()
        {
            _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 4", "click FileSettingsButton",
                "clickin ModeSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "clickin SwitchSelectorControl/SelectedSwitchSpinner/AirWareSpinnerText", "item SpinnerOptions 17", "back", "back", "back" }).ToArray());

            var output = _device.Run("wait 1000");

            Assert.Contains("activity: finish AirWare.UI.Views.SplashActivity", output);
        }

        /// <summary>
        /// An altimeter (256.7 m) and an airspeed sensor (72 km/h) on the model, US units: the
        /// altitude/speed page shows 842.2 ft and 44.7 MPH, as the min/max page does (it showed the
        /// metric numbers, the altitude with no unit and the speed under MPH).
        /// </summary>
        [Fact]
        public void TheAltitudeSpeedPageShowsUsUnits()
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_TELEMETRY"] = "1200070A000000000000000000000000,11004800000000000000000000000000" } };

            var output = device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton",
                "wait 1000", "item GridView 4", "click AutoConfig", "wait 11000", "click HeaderBarBackButton", "click HeaderBarBackButton", "wait 1500",
                "tab DashboardTabLayout 5", "wait 1500", "screen" }).ToArray());

            Assert.Contains("altitudeLabel TextView \"842.2 ft\"", output);
            Assert.Contains("speedlabel TextView \"44.7 MPH\"", output);
        }

        /// <summary>
        /// The receiver's minimum voltage warning switched on in the telemetry warnings list is
        /// still on when the list opens again (the list looked for its link warnings by English
        /// names, found none and rebuilt them with their defaults at each opening).
        /// </summary>
        [Fact]
        public void TheTelemetryWarningListKeepsALinkWarningSwitchedOn()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 6", "item GridView 6",
                "check switchTelemtryWarningList", "back", "wait 1500", "item GridView 6", "screen" }).ToArray());

            var reopened = output.Substring(output.LastIndexOf("screen:"));
            Assert.Contains("switchTelemtryWarningList Switch \"\" checked", reopened.Substring(reopened.IndexOf("switchTelemtryWarningList")).Split('\n')[0]);
        }

        /// <summary>
        /// A sailplane's V-tail B and dual elevator tails picked show their labels (the label table
        /// was keyed by other names than the tail type grid's values, so both showed "-").
        /// </summary>
        [Fact]
        public void SailplaneTailTypesPickedShowTheirLabels()
        {
            _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSelect", "click HeaderBarMoreButton", "menu AddANewModel",
                "click ModelProfileSelectDefaultModelButton", "item GridView 2", "click DialogButtonRight", "wait 500" }).ToArray());

            var output = _device.Run("click DashboardRadioSetupButton", "item GridView 2", "click TailLayout", "item GridView 2", "wait 300", "screen",
                "click TailLayout", "item GridView 3", "wait 300", "screen");

            var screens = output.Split("screen: ");
            Assert.Contains("TailTypeLabel TextView \"AirWare_31004_85800\"", screens[1]);
            Assert.Contains("TailTypeLabel TextView \"AirWare_3706_12262\"", screens[2]);
        }

        /// <summary>
        /// In Metric units, the altitude sensor's screen shows its limits in metres: the default
        /// maximum of 400 ft as 121.9 m (it showed 400 with no unit, the unit it passes being known
        /// to neither the label nor the conversion).
        /// </summary>
        [Fact]
        public void TheAltitudeSensorScreenShowsMetresInMetric()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 4", "click SettingsButton",
                "clickin UnitsAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "back", "item GridView 0", "item GridView 8", "screen" }).ToArray());

            Assert.Contains("nteEditText EditText \"121.9\"", output);
            Assert.Contains("unitLabel TextView \"m\"", output);
        }

        /// <summary>
        /// IX12, Metric units: the altitude maximum typed as 100 m, the altimeter sending 120.0 m:
        /// the warning is spoken (the reading's unit, Feet, was a value of its own, so the stored
        /// limit, 328.1 ft, was compared with 120 m unconverted).
        /// </summary>
        [Fact]
        public void AnAltitudeOverItsMetricMaximumIsSpoken()
        {
            var device = new TestDevice("IX12") { Hardware = { ["SG3_TELEMETRY"] = "1200B004000000000000000000000000" } };

            var output = device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 15", "click RfOnButton",
                "wait 1000", "back", "click DashboardRadioSetupButton", "item GridView 4", "click SettingsButton",
                "clickin UnitsAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "back", "item GridView 0", "item GridView 8",
                "click maxControl/nteEditText", "text target 100", "done target", "click SaveButton", "back", "back", "wait 7000" }).ToArray());

            Assert.Contains("speak: ALTITUDE 120", output);
        }

        /// <summary>
        /// A temperature sensor sending 95.0 °C, US units: the dashboard's page shows 203 °F (it
        /// showed the Celsius number, "95 °F").
        /// </summary>
        [Fact]
        public void ATemperatureShowsInFahrenheitInUsUnits()
        {
            var output = SensorPageOnTheDashboard("0200B603000000000000000000000000", 1);

            Assert.Contains("tempLabel TextView \"203 °F\"", output);
        }

        /// <summary>
        /// A flight pack sensor sending 12.5 A and 1600 mAh: the dashboard's flight pack page shows
        /// both with their units (its unit names, milli_Ampere and Ampere_hour, were values of their
        /// own, so it showed "12.5 " and "1600 ").
        /// </summary>
        [Fact]
        public void TheFlightPackPageShowsAmpsAndMah()
        {
            var output = SensorPageOnTheDashboard("34007D004006FA000000000000000000", 13);

            Assert.Contains("minLabel1 TextView \"12.5 A\"", output);
            Assert.Contains("minLabel2 TextView \"1600 mAh\"", output);
        }

        /// <summary>
        /// A new IX12 with RF on and the sensor sending the packet: the sensor chosen (its position
        /// in the sensor types) in the first slot, and the dashboard's telemetry page shown.
        /// </summary>
        private static string SensorPageOnTheDashboard(string packet, int sensor) =>
            new TestDevice("IX12") { Hardware = { ["SG3_TELEMETRY"] = packet } }.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton",
                "item GridView 15", "click RfOnButton", "wait 1000", "back", "click DashboardRadioSetupButton", "item GridView 4", "item GridView 0",
                "item GridView " + sensor, "click SaveButton", "back", "back", "wait 2000", "tab DashboardTabLayout 5", "wait 1500", "screen" }).ToArray());

        /// <summary>
        /// IX12, RF on, a GPS sending its location and status packets and a receiver pack its own:
        /// auto-configuration fills a slot with each, whose dashboard pages show the receiver pack's
        /// readings and the position (the GPS's fix was looked for under no packet class, and the
        /// receiver pack's packet under no packet id, so neither was placed).
        /// </summary>
        [Fact]
        public void AutoConfigurationTakesAGpsAndAReceiverPack()
        {
            var output = AutoConfigured("16003021601C589A15B7370284030C00,1700FA008029B3020900000000000000,1800C8006E0190015E011001F4010000",
                "click HeaderBarBackButton", "click HeaderBarBackButton", "wait 1500", "tab DashboardTabLayout 5", "wait 1500", "screen",
                "tab DashboardTabLayout 6", "wait 1500", "screen");

            Assert.Contains("capacityItem1 TextView \"366.0 mAh\"", output);
            Assert.Contains("voltsItem2 TextView \"5.00 V\"", output);
            Assert.Contains("valLat TextView \"47.6062\"", output);
            Assert.Contains("valLon TextView \"-122.3321\"", output);
        }

        /// <summary>
        /// IX12, an airspeed and an altimeter auto-configured and a smart battery picked: a new
        /// overview panel's cell offers each of their readings by name (the airspeed's and the smart
        /// battery's names were values of their own with no defaults entry, offered as "No Data",
        /// and the smart battery's case named sensor types no configured sensor has).
        /// </summary>
        [Fact]
        public void AnOverviewCellOffersTheConfiguredSensorsReadingsByName()
        {
            var output = AutoConfigured("11006400000000000000000000000000,12003103000000000000000000000000", "item GridView 4", "item GridView 9",
                "click SaveButton", "wait 500", "click OverViewSetupButton", "click imageButtonPlusLayout", "click ListView/1/imgviewArrow",
                "click previewRow1Col1", "screen");

            Assert.Contains("SensorNameText TextView \"Airspeed\"", output);
            Assert.Contains("SensorNameText TextView \"Batt 1 Current\"", output);
            Assert.DoesNotContain("SensorNameText TextView \"No Data\"", output);
        }

        /// <summary>
        /// A new IX12 with RF on and the sensors sending the packets: the telemetry screen's
        /// auto-configuration run, then the steps.
        /// </summary>
        private static string AutoConfigured(string packets, params string[] steps) =>
            new TestDevice("IX12") { Hardware = { ["SG3_TELEMETRY"] = packets } }.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton",
                "item GridView 15", "click RfOnButton", "wait 1000", "back", "click DashboardRadioSetupButton", "item GridView 4", "click AutoConfig",
                "wait 11000" }).Concat(steps).ToArray());
    }
}
