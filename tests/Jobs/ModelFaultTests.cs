using System;
using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Faults on the start, model management and model adjust paths, each tried as a user does:
    /// the result shows on a screen opened anew, or after the app starts again.
    /// </summary>
    public class ModelFaultTests : IClassFixture<StartedDevices>
    {
        private readonly StartedDevices _devices;

        public ModelFaultTests(StartedDevices devices) { _devices = devices; }

        /// <summary>The trimmed text of the first line after the view named first that holds the text.</summary>
        private static string Shown(string output, string view, string text)
        {
            var screen = output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal));
            return screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => !l.StartsWith(view + " ")).First(l => l.Contains(text));
        }

        /// <summary>
        /// A new model's dual rates are 100 % on both apps, the rate the dual rate screen resets to
        /// (the default images held 0 %, so a stick moved nothing).
        /// </summary>
        [Theory]
        [InlineData("IX12")]
        [InlineData("IX20")]
        public void ANewModelsDualRatesAreAHundredPercent(string app)
        {
            var output = _devices[app].Run("click DashboardModelSetupButton", "item GridView 1", "screen");

            Assert.Equal("FirstValue TextView \"100\"", Shown(output, "DualRateSetting", "FirstValue"));
        }

        /// <summary>
        /// On the IX12, the channel picked for port 1 stays there after a restart, and port 2, which
        /// put it out, takes port 1's channel (the IX12 default images gave every servo one
        /// v-source, so every port showed the first channel and the names came out swapped).
        /// </summary>
        [Fact]
        public void AChannelAssignedToAPortStaysAfterARestart()
        {
            var device = _devices.IX12;
            string[] open = { "click DashboardRadioSetupButton", "item GridView 9", "click PortAssignText" };
            device.Run(open.Concat(new[] { "clickin portSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "back", "wait 500", "back", "wait 1000" }).ToArray());

            var ports = device.Run(open.Append("screen").ToArray()).Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("AirWareSpinnerText")).ToArray();

            Assert.Equal(10, ports.Distinct().Count());
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_20827_26308\"", ports[0]);
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_7203_10303\"", ports[5]);
        }
    }
}
