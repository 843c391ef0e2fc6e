using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// IX20 devices whose model the user has set up in the model setup menu for the model adjust
    /// menu's wing, tail and rotor entries: an airplane with two ailerons and a flap, a V-tail and
    /// a pitch curve; a helicopter with a swashplate type; a sailplane with four ailerons and two
    /// flaps, and one with two of each and a V-tail. Each knows its model adjust menu's titles in
    /// the order it shows them.
    /// </summary>
    public class MixDevices
    {
        public readonly Dictionary<string, TestDevice> Devices = new Dictionary<string, TestDevice>();
        public readonly Dictionary<string, List<string>> Menus = new Dictionary<string, List<string>>();

        public MixDevices()
        {
            Add("plane", 0, "item GridView 2", "click WingLayout", "item GridView 5", "click TailLayout", "item GridView 1",
                "click AircraftOptionsText", "check PitchCurveSwitch", "wait 500", "back");
            Add("heli", 1, "item GridView 2", "check SwashTypeRadio1", "wait 500");
            Add("sail", 2, "item GridView 2", "click WingLayout", "item GridView 4", "wait 500");
            Add("vtail sail", 2, "item GridView 2", "click WingLayout", "item GridView 3", "click TailLayout", "item GridView 1", "wait 500");
        }

        void Add(string name, int type, params string[] setup)
        {
            var device = new TestDevice("IX20");
            device.Run(type == 0 ? TestDevice.GiveOverlayPermission : TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSelect",
                "click HeaderBarMoreButton", "menu AddANewModel", "click ModelProfileSelectDefaultModelButton", $"item GridView {type}", "click DialogButtonRight", "wait 2000" }).ToArray());
            var output = device.Run(new[] { "click DashboardRadioSetupButton" }.Concat(setup)
                .Concat(new[] { "back", "back", "wait 500", "click DashboardModelSetupButton", "screen" }).ToArray());
            Devices[name] = device;
            Menus[name] = Regex.Matches(output.Substring(output.LastIndexOf("screen: ")), "CellTitle TextView \"(.*)\"").Select(m => m.Groups[1].Value).ToList();
        }
    }

    /// <summary>
    /// The model adjust menu's curve, cut, swashplate, flap, camber and differential jobs, each done
    /// from the dashboard's model adjust button: a value set on a screen shows again when the
    /// screen is opened anew.
    /// </summary>
    public class ModelAdjustMixTests : IClassFixture<MixDevices>
    {
        readonly MixDevices _devices;

        public ModelAdjustMixTests(MixDevices devices) { _devices = devices; }

        /// <summary>Opens the menu entry, runs the commands, opens the entry anew and returns that screen.</summary>
        string Reopened(string type, string title, params string[] commands)
        {
            int position = _devices.Menus[type].IndexOf(title);
            Assert.True(position >= 0, title + " is not in the model adjust menu");
            var output = _devices.Devices[type].Run(new[] { "click DashboardModelSetupButton", $"item GridView {position}" }.Concat(commands)
                .Concat(new[] { "back", "wait 1000", $"item GridView {position}", "screen" }).ToArray());
            return output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal));
        }

        /// <summary>What the user does to set a setting row's slider (first, second ...) to a value.</summary>
        static string[] Set(string row, int value, string slider = "First") =>
            new[] { $"click {row}/{slider}Value", $"progress {row}/{slider}SeekBar/slider {value}", "wait 300", $"click {row}/OkButton" };

        /// <summary>What the user does to pick a switch in a switch selector.</summary>
        static string[] Pick(string selector, int position) => new[] { $"clickin {selector}/AirWareSpinnerText", $"item SpinnerOptions {position}" };

        /// <summary>The trimmed text of the first line after the view named first that holds the text.</summary>
        static string Shown(string screen, string view, string text)
        {
            var lines = screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => !l.StartsWith(view + " "));
            return lines.First(l => l.Contains(text));
        }

        [Fact]
        public void ThrottleCutSwitchAndPositionStay()
        {
            var screen = Reopened("plane", "Throttle_Cut", Pick("SwitchSelector", 2).Concat(Set("PositionSetting", 30)).ToArray());

            Assert.Equal("FirstValue TextView \"30\"", Shown(screen, "PositionSetting", "FirstValue"));
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_21221_27113\"", Shown(screen, "SwitchSelector", "AirWareSpinnerText"));
        }

        [Fact]
        public void ThrottleCurvePointStays()
        {
            var screen = Reopened("plane", "Throttle_Curve", Set("throttleCurveSeekBar3", 40));

            Assert.Equal("FirstValue TextView \"40\"", Shown(screen, "throttleCurveSeekBar3", "FirstValue"));
        }

        [Fact]
        public void PitchCurvePointOfTheHelicopterAndTheAirplaneStays()
        {
            var heli = Reopened("heli", "Pitch_curve", Set("throttleCurveSeekBar2", 40));
            var plane = Reopened("plane", "Pitch_curve", Set("throttleCurveSeekBar2", 35));

            Assert.Equal("FirstValue TextView \"40\"", Shown(heli, "throttleCurveSeekBar2", "FirstValue"));
            Assert.Equal("FirstValue TextView \"35\"", Shown(plane, "throttleCurveSeekBar2", "FirstValue"));
        }

        [Fact]
        public void PitchCurvePointAddedTwiceWithoutMovingTheStickIsAddedOnce()
        {
            var screen = Reopened("heli", "Pitch_curve", "stick ID_THROTTLE_STICK 25", "wait 500", "click AddPtButton", "wait 300", "click AddPtButton", "wait 300");

            Assert.Equal("Row6 LinearLayout", Shown(screen, "Row6", "Row6"));
            Assert.Equal("Row7 LinearLayout gone", Shown(screen, "Row7", "Row7"));
        }

        [Fact]
        public void SwashplateAileronRateExpoAndElevatorCompensationStay()
        {
            var screen = Reopened("heli", "SwashPlate", Set("SeekBarAil", 60).Concat(Pick("elecomairware", 5)).Append("check SwitchExpo").ToArray());

            Assert.Equal("FirstValue TextView \"60\"", Shown(screen, "SeekBarAil", "FirstValue"));
            Assert.Equal("SwitchExpo Switch \"\" checked", Shown(screen, "SwitchExpo", "SwitchExpo"));
            Assert.Equal("AirWareSpinnerText TextView \"5\"", Shown(screen, "elecomairware", "AirWareSpinnerText"));
        }

        [Fact]
        public void FlapSystemPositionsOfASwitchStay()
        {
            var screen = Reopened("plane", "Flap_System", Pick("SwitchSelectorControl", 2).Concat(Set("Pos1", 30)).Concat(Set("Pos1", 60, "Second")).ToArray());

            Assert.Equal("FirstValue TextView \"30\"", Shown(screen, "Pos1", "FirstValue"));
            Assert.Equal("SecondValue TextView \"60\"", Shown(screen, "Pos1", "SecondValue"));
            Assert.Equal("Row1 LinearLayout", Shown(screen, "Row1", "Row1"));
        }

        /// <summary>
        /// Cancel on a flap position gives back the values it had when opened, also after a tap on
        /// its other value (that tap took the edited values as the ones Cancel gives back).
        /// </summary>
        [Fact]
        public void FlapSystemPositionCancelGivesBackTheOpenedValues()
        {
            var screen = Reopened("plane", "Flap_System", Pick("SwitchSelectorControl", 2)
                .Concat(new[] { "click Pos1/FirstValue", "progress Pos1/FirstSeekBar/slider 30", "wait 300", "click Pos1/SecondValue", "click Pos1/CancelButton" }).ToArray());

            Assert.Equal("FirstValue TextView \"0\"", Shown(screen, "Pos1", "FirstValue"));
        }

        [Fact]
        public void FlapSystemOnAKnobKeepsItsReversedDirection()
        {
            var screen = Reopened("plane", "Flap_System", Pick("SwitchSelectorControl", 20).Concat(Pick("DirectionSpinner", 1)).ToArray());

            Assert.Equal("AirWareSpinnerText TextView \"Left Knob\"", Shown(screen, "SwitchSelectorControl", "AirWareSpinnerText"));
            Assert.Equal("AirWareSpinnerText TextView \"Reversed\"", Shown(screen, "DirectionSpinner", "AirWareSpinnerText"));
            Assert.Equal("AnalogInputLayout LinearLayout", Shown(screen, "AnalogInputLayout", "AnalogInputLayout"));
        }

        [Fact]
        public void CamberPresetStays()
        {
            var screen = Reopened("sail", "Camber_Presets", Set("FlapsAnalogSeekBar", 30).Concat(Set("Speed", 10)).ToArray());

            Assert.Equal("FirstValue TextView \"30\"", Shown(screen, "FlapsAnalogSeekBar", "FirstValue"));
            Assert.Equal("FirstValue TextView \"1.0s\"", Shown(screen, "Speed", "FirstValue"));
        }

        [Fact]
        public void CamberSystemKnobAndRatesStay()
        {
            var screen = Reopened("sail", "Camber_System", Pick("SwitchSelectorControl", 2).Concat(Set("AilAnalogSeekBar", 40)).Concat(Set("Offset", 20)).ToArray());

            Assert.Equal("FirstValue TextView \"40\"", Shown(screen, "AilAnalogSeekBar", "FirstValue"));
            Assert.Equal("FirstValue TextView \"20\"", Shown(screen, "Offset", "FirstValue"));
            Assert.Equal("AirWareSpinnerText TextView \"AirWare_30390_76590\"", Shown(screen, "SwitchSelectorControl", "AirWareSpinnerText"));
        }

        [Fact]
        public void AileronAndTipDifferentialsOfTheAirplaneAndTheSailplaneStay()
        {
            var plane = Reopened("plane", "Diffrential", Pick("switchAirWareSpinner", 3).Concat(Set("Position1Setting", 30)).ToArray());
            var sail = Reopened("sail", "Diffrential", Pick("SwitchSelector", 1).Concat(Set("SeekBarAil", 30)).Concat(Set("SeekBarTips", 20)).ToArray());

            Assert.Equal("FirstValue TextView \"30\"", Shown(plane, "Position1Setting", "FirstValue"));
            Assert.Equal("Row1 LinearLayout", Shown(plane, "Row1", "Row1"));
            Assert.Equal("FirstValue TextView \"30\"", Shown(sail, "SeekBarAil", "FirstValue"));
            Assert.Equal("FirstValue TextView \"20\"", Shown(sail, "SeekBarTips", "FirstValue"));
        }

        [Fact]
        public void VTailDifferentialOfTheAirplaneAndTheSailplaneStays()
        {
            var plane = Reopened("plane", "V_Tail_Diffrential", Pick("switchAirWareSpinner", 3).Concat(Set("Position1Setting", 35)).ToArray());
            var sail = Reopened("vtail sail", "V_Tail_Diffrential", Pick("switchAirWareSpinner", 3).Concat(Set("Position1Setting", 25)).ToArray());

            Assert.Equal("FirstValue TextView \"35\"", Shown(plane, "Position1Setting", "FirstValue"));
            Assert.Equal("FirstValue TextView \"25\"", Shown(sail, "Position1Setting", "FirstValue"));
        }

        /// <summary>
        /// A programmable mix's reset, confirmed, puts its curve back to the defaults and keeps its
        /// source, target and switch, on the mix screen (the reload ended the app: stack overflow).
        /// </summary>
        [Fact]
        public void ProgrammableMixResetKeepsItsSourceTargetAndSwitch()
        {
            var output = _devices.Devices["plane"].Run(new[] { "click DashboardModelSetupButton", $"item GridView {_devices.Menus["plane"].IndexOf("Mixing")}",
                "item MixingListView 2", "click btnNormal" }.Concat(Pick("MixSourceSpinner", 2)).Concat(Pick("MixTargetSpinner", 3))
                .Concat(Pick("switchCurveControl/switchSelector", 2)).Concat(Set("rateSeekBar", 175)).Concat(Set("offsetSeekBar", 30))
                .Concat(new[] { "screen", "click ResetMixButton", "click NoticeButtonRight", "wait 300", "screen" }).ToArray());
            var screens = output.Split("screen: ").Skip(1).ToArray();

            Assert.StartsWith("AirWare.UI.Views.NormalMixingActivity", screens[1]);
            Assert.Equal("FirstValue TextView \"50%\"", Shown(screens[0], "rateSeekBar", "FirstValue"));
            Assert.Equal("FirstValue TextView \"0%\"", Shown(screens[1], "rateSeekBar", "FirstValue"));
            Assert.Equal("FirstValue TextView \"0\"", Shown(screens[1], "offsetSeekBar", "FirstValue"));
            foreach (var selector in new[] { "MixSourceSpinner", "MixTargetSpinner", "switchSelector" })
                Assert.Equal(Shown(screens[0], selector, "AirWareSpinnerText"), Shown(screens[1], selector, "AirWareSpinnerText"));
        }
    }
}
