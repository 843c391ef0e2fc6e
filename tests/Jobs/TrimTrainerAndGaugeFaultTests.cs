using System.Linq;
using System.Text.RegularExpressions;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>IX20 devices after their first start: its plane, and a helicopter added from the model list.</summary>
    public class PlaneAndHelicopterDevices
    {
        public readonly TestDevice Plane = new TestDevice("IX20");
        public readonly System.Lazy<TestDevice> Heli = new System.Lazy<TestDevice>(() =>
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSelect", "click HeaderBarMoreButton",
                "menu AddANewModel", "click ModelProfileSelectDefaultModelButton", "item GridView 1", "click DialogButtonRight", "wait 500" }).ToArray());
            return device;
        });

        public PlaneAndHelicopterDevices() { Plane.Run(TestDevice.GiveOverlayPermission); }
    }

    /// <summary>Faults found in the UI screens and controls and mended.</summary>
    public class TrimTrainerAndGaugeFaultTests : IClassFixture<PlaneAndHelicopterDevices>
    {
        private readonly TestDevice _plane;
        private readonly PlaneAndHelicopterDevices _devices;

        public TrimTrainerAndGaugeFaultTests(PlaneAndHelicopterDevices devices) { _devices = devices; _plane = devices.Plane; }

        /// <summary>The commands that open the model setup menu's entry with this title (on the plane unless another device is given).</summary>
        private string[] Open(string title, TestDevice device = null)
        {
            var titles = Regex.Matches((device ?? _plane).Run("click DashboardRadioSetupButton", "screen"), "CellTitle TextView \"(.*)\"")
                .Select(m => m.Groups[1].Value).ToList();
            return new[] { "click DashboardRadioSetupButton", $"item GridView {titles.IndexOf(title)}" };
        }

        /// <summary>
        /// A throttle trim on an analog knob set to Reversed and back to Normal shows Normal on the
        /// trim setup screen opened anew (the choice was XORed into the stored direction, so Normal never
        /// undid Reversed).
        /// </summary>
        [Fact]
        public void ThrottleTrimDirectionSetBackToNormalStays()
        {
            var open = Open("Trim_Setup");
            var output = _plane.Run(open.Concat(new[] {
                "clickin throttleControl/modeSpinner/AirWareSpinnerText", "item SpinnerOptions 4", "wait 500",
                "clickin throttleControl/typeSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "wait 500",
                "clickin throttleControl/typeSpinner/AirWareSpinnerText", "item SpinnerOptions 0", "wait 500",
                "back", "wait 700", open[1], "screen" }).ToArray());

            Assert.Contains("\"Normal\"", TestDevice.Shown(output, "throttleControl", "typeSpinner", "AirWareSpinnerText"));
        }

        /// <summary>
        /// The trims' mode picked again as it is shown stays on the trim setup screen opened anew
        /// (every pick flipped the stored mode, whichever item was picked).
        /// </summary>
        [Fact]
        public void TrimsModePickedAgainStays()
        {
            var open = Open("Trim_Setup");
            var shown = TestDevice.Shown(_plane.Run(open.Append("screen").ToArray()), "trimsAirWareSpinner", "AirWareSpinnerText");
            var position = shown.Contains("\"AirWare_17087_14223\"") ? 0 : 1;
            var output = _plane.Run(open.Concat(new[] {
                "clickin trimsAirWareSpinner/AirWareSpinnerText", $"item SpinnerOptions {position}", "wait 500",
                "back", "wait 700", open[1], "screen" }).ToArray());

            Assert.Equal(shown, TestDevice.Shown(output, "trimsAirWareSpinner", "AirWareSpinnerText"));
        }

        /// <summary>
        /// A throttle trim set to a fixed position and then to flight mode shows flight mode on the
        /// trim setup screen opened anew (the screen still took it for a normal trim, so it kept
        /// the fixed position's steps and showed the fixed position again).
        /// </summary>
        [Fact]
        public void ThrottleTrimSetToFlightModeAfterAFixedPositionStays()
        {
            var open = Open("Trim_Setup");
            var output = _plane.Run(open.Concat(new[] {
                "clickin throttleControl/modeSpinner/AirWareSpinnerText", "item SpinnerOptions 0", "wait 500",
                "clickin throttleControl/modeSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "wait 500",
                "clickin throttleControl/modeSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "wait 500",
                "back", "wait 700", open[1], "screen" }).ToArray());

            Assert.Contains("\"AirWare_4261_12222\"", TestDevice.Shown(output, "throttleControl", "modeSpinner", "AirWareSpinnerText"));
        }

        /// <summary>
        /// The helicopter's trim type picked again as it is shown stays on its trim setup screen
        /// opened anew (every pick inverted the stored mask, whichever item was picked).
        /// </summary>
        [Fact]
        public void HelicopterTrimTypePickedAgainStays()
        {
            var heli = _devices.Heli.Value;
            var open = Open("Trim_Setup", heli);
            var shown = TestDevice.Shown(heli.Run(open.Append("screen").ToArray()), "trimsTypeAirWareSpinner", "AirWareSpinnerText");
            var position = shown.Contains("\"AirWare_4260_12222\"") ? 0 : 1;
            var output = heli.Run(open.Concat(new[] {
                "clickin trimsTypeAirWareSpinner/AirWareSpinnerText", $"item SpinnerOptions {position}", "wait 500",
                "back", "wait 700", open[1], "screen" }).ToArray());

            Assert.Equal(shown, TestDevice.Shown(output, "trimsTypeAirWareSpinner", "AirWareSpinnerText"));
        }

        /// <summary>
        /// An FPV trainer channel under the instructor's control with its direction picked as
        /// Normal, as shown, still shows Normal (every pick flipped the direction, whichever item
        /// was picked).
        /// </summary>
        [Fact]
        public void FpvTrainerDirectionPickedAsShownStays()
        {
            var open = Open("Trainer");
            string[] pick(string spinner, int position) => new[] { $"clickin {spinner}/AirWareSpinnerText", $"item SpinnerOptions {position}", "wait 700" };
            var output = _plane.Run(open.Append("item TrainerListView 0").Concat(pick("trainerAirWareSpinner1", 3)).Concat(pick("ModeSpinner", 0))
                .Concat(pick("DirectionSpinner", 0)).Append("screen").ToArray());

            Assert.Contains("\"Normal\"", TestDevice.Shown(output, "DirectionSpinner", "AirWareSpinnerText"));
        }

        /// <summary>An altitude gauge, to read the text it draws for a value.</summary>
        private class AltitudeGauge : AirWare.UI.Controls.Telemetry.Gauge
        {
            public AltitudeGauge() : base(Android.App.Application.Context, new global::Shared.ViewModels.SensorGaugeModel { InputType = global::Shared.StorageModels.Telemetry.Configuration.GaugeInputType.Altitude }, true) { }
            public override void SetStyle(global::Shared.StorageModels.Telemetry.Configuration.GaugeOverlayStyle style) { }
            public override bool ProcessTelemetry() => false;
            public string Text(float value) => GetFormattedValue(value);
        }

        /// <summary>
        /// A gauge shows a value of a thousand or more below zero with its thousands (it kept only
        /// the remainder, so -1500 showed as -500.00).
        /// </summary>
        [Fact]
        public void GaugeShowsThousandsBelowZero()
        {
            var gauge = new AltitudeGauge();
            Assert.Equal(new[] { "-1,500.00", "-0.50", "12,345.60" }, new[] { gauge.Text(-1500f), gauge.Text(-0.5f), gauge.Text(12345.6f) });
        }
    }
}
