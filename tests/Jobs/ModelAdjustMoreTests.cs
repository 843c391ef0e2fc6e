/*
 * Drives the app on test devices through text commands and reads its screens back as text: each
 * "screen" command adds a dump that starts with "screen: ". Screens finds a model adjust entry by
 * its title in the dashboard grid, then replays the entire command sequence from the dashboard.
 * Each test sets values, leaves the screen, waits and reopens it, then checks the same values
 * again. Devices from AircraftDevices are shared by every test in the class, while some tests
 * build a fresh IX20 device so that their setup changes touch no other test.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// More of the model adjust menu's jobs (gyros, governor, tail curve, mixes, sequencers, video
    /// transmitter, in-flight adjustment), each done from the dashboard's model adjust button on
    /// the model type it is for: a value set on a screen shows again when the screen is opened anew.
    /// </summary>
    public class ModelAdjustMoreTests : IClassFixture<AircraftDevices>
    {
        /// <summary>
        /// Pause put between leaving a screen and opening it or its list again.
        /// </summary>
        const string Again = "wait 1000";
        /// <summary>
        /// xUnit creates one AircraftDevices for the whole class, so settings made on one of its
        /// devices persist into later tests; these tests therefore use different list items and
        /// options.
        /// </summary>
        readonly AircraftDevices _devices;

        public ModelAdjustMoreTests(AircraftDevices devices) { _devices = devices; }

        /// <summary>Opens the model adjust menu's entry with this title, runs the commands and returns the screens shown.</summary>
        static string[] Screens(TestDevice device, string title, params string[] commands)
        {
            // The menu's CellTitle texts in grid order; the title's position there is the grid
            // item to click, so "Mixing" as the fourth cell gives "item GridView 3".
            var menu = Regex.Matches(device.Run("click DashboardModelSetupButton", "screen"), "CellTitle TextView \"(.*)\"").Select(m => m.Groups[1].Value).ToList();
            Assert.Contains(title, menu);
            var open = "item GridView " + menu.IndexOf(title);
            // The run starts again from the dashboard button, and every "open" command is replaced
            // by the same grid click, so a test can reopen the entry after going back.
            var output = device.Run(new[] { "click DashboardModelSetupButton", open }.Concat(commands.Select(c => c == "open" ? open : c)).ToArray());
            // Skip(1) drops the output before the first dump, so element 0 is the first "screen"
            // command's dump.
            return output.Split("screen: ").Skip(1).ToArray();
        }

        /// <summary>The lines of the screen that hold the text, each trimmed.</summary>
        static string[] Lines(string screen, string text) => screen.Split('\n').Select(l => l.Trim()).Where(l => l.Contains(text)).ToArray();

        [Fact]
        public void ProgrammableMixMadeShowsInTheListAndAgain()
        {
            // Rate slider progress 175 shows as 50%; across this class 150 shows 25% and 100 shows
            // -25%.
            var screens = Screens(_devices.Acro, "Mixing", "item MixingListView 2", "click btnNormal",
                "click MixSourceSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "click MixTargetSpinner/AirWareSpinnerText", "item SpinnerOptions 3",
                "click rateSeekBar/FirstValue", "progress rateSeekBar/FirstSeekBar/slider 175", "click rateSeekBar/OkButton",
                "text mixName/EditText Snap", "back", Again, "screen", "item MixingListView 2", "screen");

            // The third CellTitle is mix 2 in the list, now titled with the name typed, "Snap".
            Assert.StartsWith("CellTitle TextView \"Snap: ", Lines(screens[0], "CellTitle")[2]);
            // Filtering on a value starting with 5 picks the rate line among the screen's
            // FirstValue lines.
            Assert.Equal("FirstValue TextView \"50%\"", Lines(screens[1], "FirstValue TextView \"5")[0]);
        }

        [Fact]
        public void TrimmerAssignedToAMixWithItsRangeStays()
        {
            // Trimmer range progress 75 shows as -50. The two backs return through the trimmer
            // screen and then the mix screen to the list.
            var screen = Screens(_devices.Acro, "Mixing", "item MixingListView 3", "click btnNormal",
                "click MixSourceSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "click MixTargetSpinner/AirWareSpinnerText", "item SpinnerOptions 3",
                "click leftTrimmerText", "click otfSelector/AirWareSpinnerText", "item SpinnerOptions 1",
                "click MinMaxSetting/FirstValue", "progress MinMaxSetting/FirstSeekBar/slider 75", "wait 400", "click MinMaxSetting/OkButton",
                "back", "wait 300", "back", Again, "item MixingListView 3", "click leftTrimmerText", "screen")[0];

            Assert.Contains("AirWare.UI.Views.OtfSelectorActivity", screen);
            Assert.Equal("FirstValue TextView \"-50\"", Lines(screen, "FirstValue")[0]);
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_22074_53721\"", Lines(screen, "AirWareSpinnerText")[0]);
        }

        [Fact]
        public void SequencerNamedSwitchedAndTimedStays()
        {
            // Side A is named Gear, switch option 2 is chosen, and forward slider progress 10
            // shows as 1.0s.
            var screens = Screens(_devices.Acro, "Sequencer", "item SequencerListView 0", "text nameAEditText1/EditText Gear",
                "click switchSelector/AirWareSpinnerText", "item SpinnerOptions 2",
                "click forwardSeekBar/FirstValue", "progress forwardSeekBar/FirstSeekBar/slider 10", "click forwardSeekBar/OkButton",
                "back", Again, "screen", "item SequencerListView 0", "screen");

            // The list row shows side A's name, then " / " with side B left empty.
            Assert.Equal("nameText TextView \"Gear / \"", Lines(screens[0], "nameText")[0]);
            // The switch is the last spinner on the sequencer screen, and the forward time is its
            // second FirstValue.
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_21221_27113\"", Lines(screens[1], "AirWareSpinnerText")[^1]);
            Assert.Equal("FirstValue TextView \"1.0s\"", Lines(screens[1], "FirstValue")[1]);
        }
        [Fact]
        public void SequencerOutputChannelChosenStays()
        {
            // The second sequencer's side A takes XP8, the last of the 15 free auxiliary channels; side B is offered INH and the other 14.
            var screens = Screens(_devices.Acro, "Sequencer", "item SequencerListView 1", "click chanASpinner/AirWareSpinnerText", "item SpinnerOptions 15",
                "back", Again, "item SequencerListView 1", "screen", "click chanBSpinner/AirWareSpinnerText", "screen");

            Assert.Equal("AirWareSpinnerText TextView \"AirWare_19028_21509\"", Lines(screens[0], "AirWareSpinnerText")[0]);
            // Side B's option list must leave out the channel already taken by side A.
            Assert.Equal(15, Lines(screens[1], "itemText").Length);
            Assert.DoesNotContain("itemText TextView \"AirWare_19028_21509\"", Lines(screens[1], "itemText"));
        }
            [Fact]
        public void HeliGyroOutputAndGainStay()
        {
            // The helicopter gyro's first position, at slider progress 40, shows 40; the output
            // chosen is the last spinner on the screen.
            var screen = Screens(_devices.Heli, "GyroText", "click heliGyroChannelSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "click Position0Setting/FirstValue", "progress Position0Setting/FirstSeekBar/slider 40", "click Position0Setting/OkButton",
                "wait 300", "back", Again, "open", "screen")[0];

            Assert.Equal("FirstValue TextView \"40\"", Lines(screen, "FirstValue")[0]);
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_7192_10253\"", Lines(screen, "AirWareSpinnerText")[^1]);
        }

        [Fact]
        public void GovernorSwitchOutputAndSecondPositionStay()
        {
            // Switch option 3, output option 2 and a second position of 30 are set, and the
            // reopened screen must show all three.
            var screen = Screens(_devices.Heli, "Governor", "click heliGyroSwitchSelector/AirWareSpinnerText", "item SpinnerOptions 3",
                "click heliGyroChannelSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "click Position1Setting/FirstValue", "progress Position1Setting/FirstSeekBar/slider 30", "click Position1Setting/OkButton",
                "wait 300", "back", Again, "open", "screen")[0];

            Assert.Contains("AirWare.UI.Views.GovernorActivity", screen);
            // The Row1 line must be present, and the second FirstValue, which belongs to position
            // 1, must read 30.
            Assert.Equal(new[] { "Row1 LinearLayout", "FirstValue TextView \"30\"" }, Lines(screen, "Row1").Concat(Lines(screen, "FirstValue").Skip(1).Take(1)));
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_7193_10254\"", Lines(screen, "AirWareSpinnerText")[^1]);
        }

        [Fact]
        public void TailCurvePointStays()
        {
            // Only point 2 of the tail curve is moved, to 40; the other points must keep 0, 50, 75
            // and 100.
            var screen = Screens(_devices.Heli, "Tail_Curve", "click throttleCurveSeekBar2/FirstValue",
                "progress throttleCurveSeekBar2/FirstSeekBar/slider 40", "click throttleCurveSeekBar2/OkButton", "wait 300",
                "back", Again, "open", "screen")[0];

            Assert.Equal(new[] { "0", "40", "50", "75", "100" }, Lines(screen, "FirstValue").Take(5).Select(l => l.Split('"')[1]));
        }
            [Fact]
        public void AirplaneAndSailplaneMixesStay()
        {
            // The first Acro mix, at progress 150, must read 25% when opened again.
            var rae = Screens(_devices.Acro, "Mixing", "item MixingListView 0", "click mixingSwitchSelector/AirWareSpinnerText", "item SpinnerOptions 3",
                "click mixingSeekBar1/FirstValue", "progress mixingSeekBar1/FirstSeekBar/slider 150", "wait 300", "click mixingSeekBar1/OkButton",
                "back", Again, "item MixingListView 0", "screen")[0];
            // The sailplane's wing gets four ailerons and two flaps, whose mixes the list then shows.
            _devices.Sail.Run("click DashboardRadioSetupButton", "item GridView 2", "click WingLayout", "item GridView 4", "wait 500", "back", "back", "wait 500");
            // On the sailplane, mixes 1, 2 and 3 are set to 50%, -25% and 25%, and the offset of
            // mix 2 to 60; then each mix is reopened and dumped in turn.
            var sail = Screens(_devices.Sail, "Mixing", "item MixingListView 1", "click mixingSwitchSelector/AirWareSpinnerText", "item SpinnerOptions 1",
                "click mixingSeekBar/FirstValue", "progress mixingSeekBar/FirstSeekBar/slider 175", "wait 300", "click mixingSeekBar/OkButton", "back", Again,
                "item MixingListView 2", "click AilAnalogSeekBar/FirstValue", "progress AilAnalogSeekBar/FirstSeekBar/slider 100", "wait 300", "click AilAnalogSeekBar/OkButton",
                "click Offset/FirstValue", "progress Offset/FirstSeekBar/slider 60", "wait 300", "back", Again,
                "item MixingListView 3", "click throttleCurveSeekBar3/FirstValue", "progress throttleCurveSeekBar3/FirstSeekBar/slider 150", "wait 300", "click throttleCurveSeekBar3/OkButton", "back", Again,
                "item MixingListView 1", "screen", "back", Again, "item MixingListView 2", "screen", "back", Again, "item MixingListView 3", "screen");

            Assert.Equal("FirstValue TextView \"25%\"", Lines(rae, "FirstValue")[0]);
            // A dump's first line is the activity's full name, whose last part labels the value;
            // the elevator-to-flap screen's value is its third FirstValue, the others' their
            // first.
            Assert.Equal(new[] { "SailAileronFlapMixingActivity 50%", "SailEleFlpMixingActivity -25%", "FlpEleMixingActivity 25%" },
                sail.Select(s => s.Split('\n')[0].Split('.').Last() + " " + Lines(s, "FirstValue")[s.StartsWith("AirWare.UI.Views.FlpEle") ? 2 : 0].Split('"')[1]));
            // The offset slider let go of without OK keeps its value too.
            Assert.Equal("FirstValue TextView \"60\"", Lines(sail[1], "FirstValue")[2]);
        }
            [Fact]
        public void HeliSwashAndCyclicToThrottleMixesStay()
        {
            // The helicopter's mix 0 aileron is set at progress 150 and mix 1 elevator-to-throttle
            // at 175; the values not touched must stay 0%.
            var screens = Screens(_devices.Heli, "Mixing", "item MixingListView 0", "click mixingSwitchSelector/AirWareSpinnerText", "item SpinnerOptions 1",
                "click AilSeekBar/FirstValue", "progress AilSeekBar/FirstSeekBar/slider 150", "wait 300", "click AilSeekBar/OkButton", "back", Again,
                "item MixingListView 1", "click mixingSwitchSelector/AirWareSpinnerText", "item SpinnerOptions 1",
                "click mixingSeekBarEle_thr/FirstValue", "progress mixingSeekBarEle_thr/FirstSeekBar/slider 175", "wait 300", "click mixingSeekBarEle_thr/OkButton",
                "back", Again, "item MixingListView 0", "screen", "back", Again, "item MixingListView 1", "screen");

            Assert.Equal(new[] { "25%", "0%" }, Lines(screens[0], "FirstValue").Select(l => l.Split('"')[1]));
            Assert.Equal(new[] { "0%", "50%", "0%" }, Lines(screens[1], "FirstValue").Select(l => l.Split('"')[1]));
        }
            [Fact]
        public void VideoTransmitterBandChannelAndPowerSentStay()
        {
            // Band option 2, channel option 3 and power option 2 are chosen and sent before going
            // back.
            var screen = Screens(_devices.Acro, "Video_Tx", "click vtxBandAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "click vtxChannelAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 3", "click vtxPowerAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "click VtxSendButton", "back", Again, "open", "screen")[0];

            // The spinners read in screen order: band, channel, the mode left untouched, and
            // power.
            Assert.Equal(new[] { "VTX_Band_Three", "VTX_Channel_Band_E_Four", "VTX_Mode_One", "VTX_Power_Two" }, Lines(screen, "AirWareSpinnerText").Select(l => l.Split('"')[1]));
        }
            [Fact]
        public void AirplaneGyroNameGainAndCurveStay()
        {
            // The first gyro is turned on in the aircraft options, which then lists Gyros.
            _devices.Acro.Run("click DashboardRadioSetupButton", "item GridView 2", "click AircraftOptionsText", "check GyroFirstTextSwitch", "wait 500", "back", "back", "back", "wait 500");
            // The name is confirmed with "done" before other input; the gyro curve's point 2 is
            // set to 40 and then left through two backs.
            var screens = Screens(_devices.Acro, "Gyros", "text gyroNameEditText/EditText Roll", "done gyroNameEditText/EditText",
                "click gainAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "click gyroCurveButton", "click throttleCurveSeekBar2/FirstValue",
                "progress throttleCurveSeekBar2/FirstSeekBar/slider 40", "click throttleCurveSeekBar2/OkButton", "wait 300", "back", "wait 500", "back", Again,
                "open", "screen", "click gyroCurveButton", "screen");

            Assert.Equal("EditText EditText \"Roll\"", Lines(screens[0], "EditText EditText \"")[0]);
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_18072_53691\"", Lines(screens[0], "AirWareSpinnerText")[0]);
            // The second dump is the curve screen, whose point 2 is its second FirstValue.
            Assert.Equal("FirstValue TextView \"40\"", Lines(screens[1], "FirstValue")[1]);
        }
            [Fact]
        public void As3xLegacyIsListedOnceTheReceiverSentItsGainsAndShowsThem()
        {
            // An AS3X receiver's gains packet (rate 40/50/60 %, heading 10/20/30 %, active 1/0/1 %), sent while RF is on.
            var device = new TestDevice("IX20") { Hardware = { ["SG3_TELEMETRY"] = "1FA4D4CAAC4F8290085545D073A67E6A" } };
            // The overlay permission is given first; RF is turned on from radio setup item 17, and
            // the waits let the telemetry arrive before the model adjust menu is read.
            var output = device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton",
                "wait 2000", "back", "back", "wait 2000", "click DashboardModelSetupButton", "screen", "item GridView 7", "wait 1500", "screen" }).ToArray());
            var screens = output.Split("screen: ").Skip(1).ToArray();

            // Telemetry received on a bind that is not DSM2 also lists forward programming.
            Assert.Equal(new[] { "Forward_Programming", "Sequencer", "AS3X_Legacy" }, Lines(screens[0], "CellTitle").Skip(5).Take(3).Select(l => l.Split('"')[1]));
            // Each label reads rate, heading and active in the order the packet gave them: 40/10/1
            // for roll and 50/20/0 for pitch.
            Assert.Equal(new[] { "40 %", "10 %", "1 %", "50 %", "20 %", "0 %" }, new[] { "RollRate", "RollHeading", "RollActual", "PitchRate", "PitchHeading", "PitchActual" }
                .Select(n => Lines(screens[1], n + "Label")[0].Split('"')[1]));
        }
            [Fact]
        public void AirplaneWithTwoFlapsListsTheElevatorToFlapMixWhichStays()
        {
            // A fresh device keeps this wing layout change, grid item 6, away from the shared Acro
            // model.
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 2", "click WingLayout", "item GridView 6",
                "wait 500", "back", "back", "wait 500" }).ToArray());
            var screen = Screens(device, "Mixing", "item MixingListView 2", "click switchSelector/AirWareSpinnerText", "item SpinnerOptions 3",
                "click mixingSeekBar/FirstValue", "progress mixingSeekBar/FirstSeekBar/slider 175", "wait 300", "click mixingSeekBar/OkButton",
                "back", Again, "item MixingListView 2", "screen")[0];

            // The dump starts with the activity name, so the mix list's item 2 must open the
            // elevator-to-flap screen.
            Assert.StartsWith("AirWare.UI.Views.EleFlpMixingActivity", screen);
            Assert.Equal("FirstValue TextView \"50%\"", Lines(screen, "FirstValue")[0]);
        }
        [Fact]
        public void ThreeAxisGyroChannelKeepsItsName()
        {
            // The three-axis gyro is turned on in the aircraft options; a switch, then the first channel offered, is picked.
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 2",
                "click AircraftOptionsText", "check Gyro3AxisSwitch", "wait 500", "back", "back", "wait 500" }).ToArray());
            // The entry is checked three times: just after setting, after reopening, and in a
            // second Screens run that starts again from the dashboard.
            var screens = Screens(device, "ThreeAxisGyro", "click switchAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "wait 800",
                "click ChanAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "wait 500", "screen", "back", Again, "open", "screen", "back", "back", Again)
                .Concat(Screens(device, "ThreeAxisGyro", "screen"));

            // Every dump must show the same channel in the first spinner.
            Assert.All(screens, s => Assert.Equal("AirWareSpinnerText TextView \"AirWare_14996_10447\"", Lines(s, "AirWareSpinnerText")[0]));
        }
    }
}
