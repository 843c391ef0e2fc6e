using System;
using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>An IX20 device after its first start (its airplane).</summary>
    public class StartedPlaneDevice
    {
        public readonly TestDevice Plane = new TestDevice("IX20");

        public StartedPlaneDevice() { Plane.Run(TestDevice.GiveOverlayPermission); }
    }

    /// <summary>Faults found in the UI controls (AirWareUI/src/Controls) and mended.</summary>
    public class ServoSpeedFaultTests : IClassFixture<StartedPlaneDevice>
    {
        private readonly TestDevice _plane;

        public ServoSpeedFaultTests(StartedPlaneDevice device) { _plane = device.Plane; }

        /// <summary>The trimmed lines of the last screen shown that hold the text.</summary>
        private static string[] Lines(string output, string text) =>
            output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal)).Split('\n').Select(l => l.Trim()).Where(l => l.Contains(text)).ToArray();

        /// <summary>
        /// On a reversed servo the up speed set shows as the up speed on the speed screen opened
        /// anew (it is stored swapped on a reversed channel and was read back unswapped, so it
        /// showed as the down speed).
        /// </summary>
        [Fact]
        public void ReversedServoSpeedShowsAsSet()
        {
            var output = _plane.Run("click DashboardModelSetupButton", "item GridView 0",
                "click LeftChannelReverseSwitch", "wait 300", "click DialogButtonRight", "wait 300", "click DialogButtonLeft",
                "click SpeedText", "click ChannelSpeedUpValue", "progress ChannelHighSpeedProgress 10", "click ChannelSpeedOkButton",
                "back", "wait 1000", "item GridView 0", "click SpeedText", "screen");

            Assert.Equal("ChannelSpeedUpValue RadioButton \"1.0s\" unchecked", Lines(output, "ChannelSpeedUpValue")[0]);
            Assert.Equal("ChannelSpeedDownValue RadioButton \"Normal\" unchecked", Lines(output, "ChannelSpeedDownValue")[0]);
        }
    }
}
