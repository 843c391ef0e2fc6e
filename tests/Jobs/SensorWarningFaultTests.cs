using System;
using System.Linq;
using System.Text.RegularExpressions;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>Faults found in the screens of AirWareUI/src/Views' folders and mended.</summary>
    public class SensorWarningFaultTests
    {
        private readonly TestDevice _device = new TestDevice("IX20");

        /// <summary>
        /// On a user-defined sensor with a 32-bit signed field, the interval picked for that
        /// field's minimum warning in the telemetry warnings list shows on the sensor's screen
        /// opened anew, as it does for the other fields (the screen looked the warning up under
        /// another attribute than the one it is stored under, so it showed the sensor's own
        /// stored interval, and a save put that back on the warning).
        /// </summary>
        [Fact]
        public void UserDefinedSensorsThirtyTwoBitWarningShowsItsInterval()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] {
                "click DashboardRadioSetupButton", "item GridView 4", "item GridView 0", "item GridView 21", "click SaveButton", "wait 500",
                "back", "wait 500", "item GridView 6", "item GridView 6",
                "click listTelemetryWarnings/10/telemetryWarningAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 5",
                "back", "back", "wait 700", "item GridView 4", "item GridView 0", "screen" }).ToArray());

            var screen = output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal));
            var s32Field = screen.Substring(screen.IndexOf("s32Field ", StringComparison.Ordinal));
            s32Field = s32Field.Substring(0, s32Field.IndexOf("sField1 ", StringComparison.Ordinal));
            // The spinners of its maximum (alert type, interval), then of its minimum.
            var spinners = Regex.Matches(s32Field, "AirWareSpinnerText TextView \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal("Warning_Option_Six", spinners[3]);
        }
    }
}
