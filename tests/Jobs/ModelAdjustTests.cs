using System;
using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// IX20 devices after their first start: the airplane the app makes, and a helicopter and a
    /// sailplane added from the model list's default types (each the selected model of its device).
    /// </summary>
    public class AircraftDevices
    {
        public readonly TestDevice Acro = new TestDevice("IX20");
        readonly Lazy<TestDevice> _heli, _sail;

        public AircraftDevices()
        {
            Acro.Run(TestDevice.GiveOverlayPermission);
            _heli = new Lazy<TestDevice>(() => Added(1));
            _sail = new Lazy<TestDevice>(() => Added(2));
        }

        public TestDevice Heli => _heli.Value;
        public TestDevice Sail => _sail.Value;

        static TestDevice Added(int type)
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[]
            {
                "click DashboardModelSelect", "click HeaderBarMoreButton", "menu AddANewModel", "click ModelProfileSelectDefaultModelButton", "item GridView " + type, "click DialogButtonRight", "wait 2000"
            }).ToArray());
            return device;
        }
    }

    /// <summary>
    /// The model adjust menu's jobs, each done from the dashboard's model adjust button: a value
    /// set on a screen shows again when the screen is opened anew (it went into the model the CP
    /// runs).
    /// </summary>
    public class ModelAdjustTests : IClassFixture<AircraftDevices>
    {
        const string Menu = "click DashboardModelSetupButton", Again = "wait 1000";
        readonly AircraftDevices _devices;

        public ModelAdjustTests(AircraftDevices devices) { _devices = devices; }

        /// <summary>Runs the commands from the model adjust menu and returns the last screen shown.</summary>
        static string Screen(TestDevice device, params string[] commands)
        {
            var output = device.Run(new[] { Menu }.Concat(commands).Append("screen").ToArray());
            return output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal));
        }

        /// <summary>The lines of the screen that hold the text, each trimmed.</summary>
        static string[] Lines(string screen, string text) => screen.Split('\n').Select(l => l.Trim()).Where(l => l.Contains(text)).ToArray();

        [Fact]
        public void ReversingAServoAsksFirstForTheThrottleAndStays()
        {
            var screen = Screen(_devices.Acro, "item GridView 0", "click LeftChannelReverseSwitch", "wait 300",
                "click DialogButtonRight", "wait 300", "click DialogButtonLeft", "click RightChannelReverseSwitch", "wait 300",
                "back", Again, "item GridView 0");

            Assert.Contains("AirWare.UI.Views.ChannelReverseActivity", screen);
            // Channel 1 (throttle, left column) after the confirmation, channel 2 (right column) at once.
            Assert.Equal("LeftChannelReverseSwitch Switch \"\" checked", Lines(screen, "LeftChannelReverseSwitch")[0]);
            Assert.Equal("RightChannelReverseSwitch Switch \"\" checked", Lines(screen, "RightChannelReverseSwitch Switch \"\"")[0]);
        }

        [Fact]
        public void ServoSetupTabsSetTravelSubTrimSpeedAbsoluteTravelNameAndBalance()
        {
            string[] open(string tab) => new[] { "back", Again, "item GridView 0", "click " + tab, "screen" };
            var output = _devices.Acro.Run(new[] { Menu, "item GridView 0",
                "click TravelText", "click ChannelDualSliderHighValue", "progress ChannelHighDualSliderProgress 120",
                "click SubTrimText", "click ChannelSubTrimValue", "progress ChannelSubTrimProgress 600",
                "click SpeedText", "click ChannelSpeedUpValue", "progress ChannelHighSpeedProgress 10", "click ChannelSpeedOkButton",
                "click AbsoluteTravelText", "click ChannelDualSliderHighValue", "progress ChannelHighDualSliderProgress 1000",
                "click NamesText", "text EditText Throttle Cub",
                "click BalanceText", "click DispValue3", "touch PlusButton", "touch PlusButton" }
                .Concat(open("TravelText")).Concat(open("SubTrimText")).Concat(open("SpeedText"))
                .Concat(open("AbsoluteTravelText")).Concat(open("NamesText")).Concat(open("BalanceText")).ToArray());
            var screens = output.Split("screen: ").Skip(1).ToArray();

            Assert.Equal("ChannelDualSliderHighValue RadioButton \"120\" unchecked", Lines(screens[0], "ChannelDualSliderHighValue")[0]);
            Assert.Equal("ChannelSubTrimValue CheckBox \"150\" unchecked", Lines(screens[1], "ChannelSubTrimValue")[0]);
            Assert.Equal("ChannelSpeedUpValue RadioButton \"1.0s\" unchecked", Lines(screens[2], "ChannelSpeedUpValue")[0]);
            Assert.Equal("ChannelDualSliderHighValue RadioButton \"3049\" unchecked", Lines(screens[3], "ChannelDualSliderHighValue")[0]);
            Assert.Equal("EditText EditText \"Throttle Cub\"", Lines(screens[4], "EditText EditText")[0]);
            Assert.Equal("DispValue3 TextView \"4\"", Lines(screens[5], "DispValue3")[0]);
        }

        /// <summary>A sub-trim set after another screen covered the sub-trim screen is kept.</summary>
        [Fact]
        public void SubTrimSetAfterTheScreenWasCoveredStays()
        {
            var screen = Screen(_devices.Acro, "item GridView 0", "click SubTrimText", "start AirWare.UI.Views.ScreenBrightnessNoticeActivity",
                "back", "wait 500", "click ChannelSubTrimValue", "progress ChannelSubTrimProgress 300", "wait 500", "back", Again,
                "item GridView 0", "click SubTrimText");

            Assert.Equal("ChannelSubTrimValue CheckBox \"-150\" unchecked", Lines(screen, "ChannelSubTrimValue")[0]);
        }

        [Fact]
        public void DualRateAndExpoOfTheAileronStay()
        {
            var screen = Screen(_devices.Acro, "item GridView 1",
                "click DualRateSetting/FirstValue", "progress DualRateSetting/FirstSeekBar/slider 100", "wait 500", "click DualRateSetting/OkButton",
                "click ExponentialSetting/FirstValue", "progress ExponentialSetting/FirstSeekBar/slider 130", "wait 500", "click ExponentialSetting/OkButton",
                "back", Again, "item GridView 1");

            Assert.Equal(new[] { "FirstValue TextView \"100\"", "FirstValue TextView \"30\"" }, Lines(screen, "FirstValue TextView"));
        }

        /// <summary>
        /// Reset pressed twice in "both" mode of a travel row (the second time nothing moves), then
        /// a drag of the low bar moves the high bar with it (it stayed where it was).
        /// </summary>
        [Fact]
        public void TravelBarsMoveTogetherAfterAResetThatMovedNothing()
        {
            var screen = Screen(_devices.Acro, "item GridView 0", "click TravelText", "click ChannelDualSliderLowValue", "click ChannelDualSliderBoth",
                "click ChannelDualSliderResetButton", "click ChannelDualSliderResetButton", "progress ChannelLowDualSliderProgress 120");

            Assert.Equal("ChannelDualSliderLowValue RadioButton \"-120\" unchecked", Lines(screen, "ChannelDualSliderLowValue")[0]);
            Assert.Equal("ChannelDualSliderHighValue RadioButton \"80\" unchecked", Lines(screen, "ChannelDualSliderHighValue")[0]);
        }

        /// <summary>
        /// IX12, the first right-hand channel reversed: its travel row shows the high limit first
        /// and the low one second right after a drag of each slider, as after the screen is opened
        /// again (the drags wrote the low limit into the first label and the high one into the second).
        /// </summary>
        [Fact]
        public void AReversedChannelsTravelLabelsFollowTheReversal()
        {
            var output = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Concat(new[] { Menu, "item GridView 0",
                "click RightChannelReverseSwitch", "wait 300", "click TravelText",
                "click LeftLayout/1/ChannelDualSliderLowValue", "progress LeftLayout/1/ChannelLowDualSliderProgress 130",
                "click LeftLayout/1/ChannelDualSliderHighValue", "progress LeftLayout/1/ChannelHighDualSliderProgress 120", "screen",
                "click LeftLayout/1/ChannelDualSliderOkButton", "back", Again, "item GridView 0", Again, "click TravelText", "screen" }).ToArray());

            foreach (var screen in output.Split("screen: ").Skip(1))
            {
                Assert.Contains("RadioButton \"120\"", Lines(screen, "ChannelDualSliderLowValue")[1]);
                Assert.Contains("RadioButton \"-130\"", Lines(screen, "ChannelDualSliderHighValue")[1]);
            }
        }
    }
}
