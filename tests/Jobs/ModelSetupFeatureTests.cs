using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// The model setup, mixing, switch and telemetry jobs that a feature flag of the app turns on,
    /// each done on a new device from the dashboard as the user does.
    /// </summary>
    public class ModelSetupFeatureTests
    {
        /// <summary>
        /// Gives the overlay permission on a new device, runs the first commands, and returns the
        /// commands that open the model setup menu entry with this title.
        /// </summary>
        private static string[] Open(TestDevice device, string title, params string[] first)
        {
            device.Run(TestDevice.GiveOverlayPermission);
            if (first.Length > 0)
                device.Run(first);
            var titles = Regex.Matches(device.Run("click DashboardRadioSetupButton", "screen"),
                "CellTitle TextView \"(.*)\"").Select(m => m.Groups[1].Value).ToList();
            Assert.Contains(title, titles);
            return new[] { "click DashboardRadioSetupButton", "item GridView " + titles.IndexOf(title) };
        }

        /// <summary>
        /// A combo switch made on the IX20 (switch A and B, their positions, the relation and a
        /// name) is in the model and shows again after a restart. Catches the combo switch entry
        /// missing from the model setup menu, or a combo switch that the model does not keep.
        /// </summary>
        [Fact]
        public void ComboSwitchMadeShowsAgainAfterARestart()
        {
            var device = new TestDevice("IX20");
            var pick = new[] { "clickin switchSpinner/AirWareSpinnerText", "item SpinnerOptions 1" };
            var open = Open(device, "Title_ComboSwitchSetup");
            device.Run(open.Concat(pick).Concat(new[] { "clickin comboSwitch1Selector/AirWareSpinnerText", "item SpinnerOptions 2",
                "clickin comboSwitch1Selector/SwitchValue1/ToggleButton", "clickin RelationSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "text nameEditText/EditText Gear", "back", "wait 1000", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Concat(pick).Append("screen").ToArray());
            Assert.Contains("\"AirWare_21221_27113\"", TestDevice.Shown(output, "comboSwitch1Selector", "AirWareSpinnerText"));
            Assert.EndsWith("\"1\" checked", TestDevice.Shown(output, "comboSwitch1Selector", "SwitchValue1", "ToggleButton"));
            Assert.Contains("\"AirWare_21083_26747\"", TestDevice.Shown(output, "RelationSpinner", "AirWareSpinnerText"));
            Assert.Contains("\"Gear\"", TestDevice.Shown(output, "nameEditText", "EditText"));
        }

        /// <summary>
        /// A logical switch made on the IX20 (its two switches, an output in its table and a name)
        /// shows again after a restart. Catches a logical switch screen whose selector offers the
        /// transmitter's switches in place of the logical switches, so none can be made.
        /// </summary>
        [Fact]
        public void LogicalSwitchMadeShowsAgainAfterARestart()
        {
            var device = new TestDevice("IX20");
            var pick = new[] { "clickin switchSpinner/AirWareSpinnerText", "item SpinnerOptions 1" };
            var open = Open(device, "Title_LogicalSwitchSetup");
            device.Run(open.Concat(pick).Concat(new[] { "clickin SwitchASelector/AirWareSpinnerText", "item SpinnerOptions 3",
                "clickin SwitchBSelector/AirWareSpinnerText", "item SpinnerOptions 3", "click POS_1_2", "item SpinnerOptions 1",
                "text NameEditText/EditText Flaps", "back", "wait 1000", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Concat(pick).Append("screen").ToArray());
            Assert.Contains("\"Name_LogicalSwitch1\"", TestDevice.Shown(output, "switchSpinner", "AirWareSpinnerText"));
            Assert.Contains("\"AirWare_21223_27123\"", TestDevice.Shown(output, "SwitchBSelector", "AirWareSpinnerText"));
            Assert.Contains("\"1\"", TestDevice.Shown(output, "POS_1_2"));
            Assert.Contains("\"Flaps\"", TestDevice.Shown(output, "NameEditText", "EditText"));
        }

        /// <summary>
        /// Two engines set in the plane's aircraft options, and a name typed for the second engine,
        /// show again on the throttle names tab after a restart. Catches the engine count row and
        /// the multi-engine tabs hidden, or an engine name that the model does not keep.
        /// </summary>
        [Fact]
        public void SecondEnginesNameStays()
        {
            var device = new TestDevice("IX20");
            var open = Open(device, "Aircraft_type");
            device.Run(open.Concat(new[] { "click AircraftOptionsText", "clickin EngineCountSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "click ThrottleNamesText", "text Throttle2Long/EditText Left motor", "back", "wait 1000", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Concat(new[] { "click ThrottleNamesText", "screen" }).ToArray());
            Assert.Contains("\"Left motor\"", TestDevice.Shown(output, "Throttle2Long", "EditText"));
        }

        /// <summary>
        /// The touch switch sensitivity, opened from the IX20's calibration screen, is set on the
        /// channel processor and read back from it when the screen is opened again. Catches the
        /// calibration screen's touch button hidden.
        /// </summary>
        [Fact]
        public void TouchSwitchSensitivitySetIsReadBack()
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardSettingsButton", "item GridView 2",
                "click TouchConfigButton", "progress touchSensitivitySeekBar/slider 30", "back", "click TouchConfigButton", "screen" }).ToArray());

            Assert.Contains("\"31\"", TestDevice.Shown(output, "touchSensitivitySeekBar", "FirstValue"));
        }

        /// <summary>
        /// The step count chosen for the IX20's left top (horizontal) trim on the trim setup screen
        /// is in the model and shows again after a restart. Catches the top trims hidden on the
        /// trim setup screen.
        /// </summary>
        [Fact]
        public void TopTrimStepsChosenStay()
        {
            var device = new TestDevice("IX20");
            var open = Open(device, "Trim_Setup");
            device.Run(open.Concat(new[] { "clickin leftTopControl/stepSizeSpinner/AirWareSpinnerText", "item SpinnerOptions 3",
                "back", "wait 700", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            Assert.Contains("\"AirWare_21827_28012\"", TestDevice.Shown(output, "leftTopControl", "stepSizeSpinner", "AirWareSpinnerText"));
        }

        /// <summary>
        /// A sailplane's flight modes with switch A and switch C chosen, and switch B inhibited,
        /// show the second group of flight modes that switch C selects. Catches "no switch" read
        /// as a device of its own, so an inhibited switch B counted no positions and the second
        /// group stayed blank.
        /// </summary>
        [Fact]
        public void SailplaneSwitchCShowsTheSecondGroupOfFlightModes()
        {
            var device = new TestDevice("IX20");
            var open = Open(device, "Flight_Mode_Setup", "click DashboardModelSelect", "click HeaderBarMoreButton", "menu AddANewModel",
                "click ModelProfileSelectDefaultModelButton", "item GridView 2", "click DialogButtonRight", "wait 500");

            var output = device.Run(open.Concat(new[] { "clickin SwitchASelector/AirWareSpinnerText", "item SpinnerOptions 2",
                "clickin SwitchCSelector/AirWareSpinnerText", "item SpinnerOptions 3", "wait 500", "screen" }).ToArray());
            Assert.Contains("\"Flig\"", TestDevice.Shown(output, "FM4"));
        }

        /// <summary>
        /// An IX20 plane's flight modes with switch A and switch C chosen have the second group of
        /// flight modes (6 to 10) that switch C selects, and keep it after a restart. Catches
        /// switch C hidden on a plane, or reset to none when the screen opens.
        /// </summary>
        [Fact]
        public void PlaneSwitchCGivesTheSecondGroupOfFlightModes()
        {
            var device = new TestDevice("IX20");
            var open = Open(device, "Flight_Mode_Setup");
            device.Run(open.Concat(new[] { "clickin SwitchASelector/AirWareSpinnerText", "item SpinnerOptions 2",
                "clickin SwitchCSelector/AirWareSpinnerText", "item SpinnerOptions 3", "wait 500", "back", "wait 700", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            Assert.Contains("\"FM6\"", TestDevice.Shown(output, "FM4"));
            Assert.Contains("\"FM8\"", TestDevice.Shown(output, "FM16"));
        }

        /// <summary>
        /// On the IX20's dual rate and expo screen, the eighth curve assigned to a switch position
        /// and its rate are in the model and show again after a restart. Catches the curves beyond
        /// the fourth missing from the curve choice.
        /// </summary>
        [Fact]
        public void EighthDualRateCurveAssignedStays()
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission);
            var open = new[] { "click DashboardModelSetupButton", "item GridView 1" };
            device.Run(open.Concat(new[] { "clickin switchCurveControl/SelectedSwitchSpinner/AirWareSpinnerText", "item SpinnerOptions 3",
                "clickin switchCurveControl/curveSpinner/AirWareSpinnerText", "item SpinnerOptions 7", "clickin switchCurveControl/SwitchValue0/ToggleButton",
                "progress DualRateSetting/FirstSeekBar/slider 80", "wait 300", "back", "wait 700", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            Assert.Contains("\"7\"", TestDevice.Shown(output, "curveSpinner", "AirWareSpinnerText"));
            Assert.Contains("\"80\"", TestDevice.Shown(output, "DualRateSetting", "FirstValue"));
        }

        /// <summary>
        /// An IX20 programmable mix with a switch whose first position takes the mix's third curve
        /// at 50 % keeps that curve and rate after a restart. Catches the curve choice of each
        /// switch position hidden, which left every position on the first curve.
        /// </summary>
        [Fact]
        public void MixCurveChosenForASwitchPositionStays()
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission);
            var open = new[] { "click DashboardModelSetupButton", "item GridView 4", "item MixingListView 2" };
            device.Run(open.Concat(new[] { "click btnNormal", "click MixSourceSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "click MixTargetSpinner/AirWareSpinnerText", "item SpinnerOptions 3", "clickin switchCurveControl/SelectedSwitchSpinner/AirWareSpinnerText",
                "item SpinnerOptions 3", "clickin switchCurveControl/curveSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "clickin switchCurveControl/SwitchValue0/ToggleButton", "click rateSeekBar/FirstValue", "progress rateSeekBar/FirstSeekBar/slider 175",
                "click rateSeekBar/OkButton", "wait 300", "back", "wait 1000", "back", "wait 1000", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            Assert.Contains("\"2\"", TestDevice.Shown(output, "curveSpinner", "AirWareSpinnerText"));
            Assert.Contains("\"50%\"", TestDevice.Shown(output, "rateSeekBar", "FirstValue"));
        }

        /// <summary>
        /// SRXL2 through the module interface, chosen as the IX20's serial port protocol, is in
        /// the model and shows again after a restart. Catches SRXL2 missing from the protocols.
        /// </summary>
        [Fact]
        public void Srxl2SerialProtocolChosenStays()
        {
            var device = new TestDevice("IX20");
            var open = Open(device, "Serial_Port_Setup");
            device.Run(open.Concat(new[] { "click AirWareSpinnerText", "item SpinnerOptions 3", "back", "wait 700", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            Assert.Contains("\"AirWare_32858_104284\"", TestDevice.Shown(output, "serialPort", "AirWareSpinnerText"));
        }

        /// <summary>
        /// With 14 channels at 22 ms chosen as the IX20's frame rate (the model setup menu's first
        /// entry) and 14 channels in the model profile, the channel input screen has the 13th
        /// channel, whose input chosen stays after a restart. Catches the 14 channel frame rate
        /// missing, which kept the model at 12 channels.
        /// </summary>
        [Fact]
        public void ThirteenthChannelsInputStaysAt14ChannelsAt22Ms()
        {
            var device = new TestDevice("IX20");
            var open = Open(device, "AirWare_30309_75375");
            device.Run("click DashboardRadioSetupButton", "item GridView 0", "click AirWareSpinnerText", "item SpinnerOptions 2", "back", "wait 700", "back",
                "wait 1000", "click DashboardModelSelect", "item ModelSelectGridView 0", "clickin monitorChannelCount/AirWareSpinnerText", "item SpinnerOptions 7",
                "back", "wait 700", "back", "wait 1000");
            device.Run(open.Concat(new[] { "click leftInputLayout/6/AirWareSpinnerText", "item SpinnerOptions 3", "back", "wait 700", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            var input = Regex.Match(output.Substring(output.LastIndexOf("screen:")), "\"InputLabel_Aux13\"[^\"]*AirWareSpinnerText TextView (\".*\")");
            Assert.Equal("\"AirWare_21222_27118\"", input.Groups[1].Value);
        }

        /// <summary>
        /// On the flap system of an IX20 plane with four ailerons, flap speeds made independent of
        /// each other, with 1 s set for the switch's first position, stay after a restart. Catches
        /// the speed link choice hidden, which kept one speed for every flap position.
        /// </summary>
        [Fact]
        public void IndependentFlapSpeedStays()
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission);
            device.Run("click DashboardRadioSetupButton", "item GridView 2", "click WingLayout", "item GridView 9", "back", "wait 700", "back", "wait 1000");
            var open = new[] { "click DashboardModelSetupButton", "item GridView 4" };
            device.Run(open.Concat(new[] { "clickin SwitchSelectorControl/AirWareSpinnerText", "item SpinnerOptions 2",
                "clickin SpeedLinkSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "click Speed/FirstValue", "progress Speed/FirstSeekBar/slider 10",
                "wait 300", "click Speed/OkButton", "back", "wait 700", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            Assert.Contains("\"IndependentLabel\"", TestDevice.Shown(output, "SpeedLinkSpinner", "AirWareSpinnerText"));
            Assert.Contains("\"1.0s\"", TestDevice.Shown(output, "Speed", "FirstValue"));
        }

        /// <summary>
        /// On the flap system of an IX20 plane with four ailerons, the aileron (crow) travel set
        /// for the first flap position stays after a restart. Catches the aileron column hidden on
        /// the four and six aileron wings, whose "4 servo" and "6 servo" names stood for no wing
        /// type.
        /// </summary>
        [Fact]
        public void CrowAileronTravelOfAFlapPositionStays()
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission);
            device.Run("click DashboardRadioSetupButton", "item GridView 2", "click WingLayout", "item GridView 9", "back", "wait 700", "back", "wait 1000");
            var open = new[] { "click DashboardModelSetupButton", "item GridView 4" };
            device.Run(open.Concat(new[] { "click Pos0/ThirdValue", "progress Pos0/ThirdSeekBar/slider 30", "wait 300", "click Pos0/OkButton",
                "back", "wait 700", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            Assert.Equal("ThirdValue TextView \"30\"", TestDevice.Shown(output, "Pos0", "ThirdValue"));
        }

        /// <summary>
        /// A smart receiver battery put in the first sensor slot of the IX20's telemetry screen is
        /// in the model file with its receiver battery warnings. Catches the smart receiver battery
        /// missing from the sensor types.
        /// </summary>
        [Fact]
        public void SmartReceiverBatteryPutInASlotIsInTheModelFile()
        {
            var device = new TestDevice("IX20");
            device.Run(Open(device, "Telemetry").Concat(new[] { "item GridView 0", "item GridView 12", "click SaveButton", "back", "wait 700", "back", "wait 1000" }).ToArray());

            var sensor = JObject.Parse(File.ReadAllText(Directory.GetFiles(device.Files("ISPM"), "*.json").Single()))["telemetryConfiguration"]["SensorConfigurations"][0];
            Assert.Equal(43, (int)sensor["SensorType"]);
            Assert.Equal("Receiver Battery OVERCHARGED", (string)sensor["Configuration"]["VoltageMax"]["Macro"]);
        }

        /// <summary>
        /// A plane imported from an NSPM file with X-Plus access on, once selected, has the X-Plus
        /// channel tab on the channel input screen, and the input chosen for the first X-Plus
        /// channel stays after a restart. Catches the X-Plus tab hidden.
        /// </summary>
        [Fact]
        public void XPlusChannelsInputStays()
        {
            var device = new TestDevice("IX20");
            var open = Open(device, "AirWare_30309_75375").Append("click XplusInputConfigText");
            var plane = JObject.Parse(File.ReadAllText(Directory.GetFiles(device.Files("ISPM"), "*.json").Single()));
            var download = Directory.CreateDirectory(Path.Combine(device.Folder, "sdcard", "Download")).FullName;
            File.WriteAllText(Path.Combine(download, "XPlane.NSPM"), new JObject { ["Version"] = 1, ["Type"] = plane["Type"], ["Name"] = "X Plane",
                ["RawCache"] = plane["RawCache"], ["EnableXPlusAccess"] = 1 }.ToString());
            device.Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu ImportModel", "item filePickerList 3", "item filePickerList 2",
                "click filePickerOk", "wait 1500", "item ModelSelectGridView 1", "click ModelProfileSelectModelButton", "wait 2500", "back", "back", "wait 1000");
            device.Run(open.Concat(new[] { "click leftXPlusLayout/0/AirWareSpinnerText", "item SpinnerOptions 3", "back", "wait 700", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());
            Assert.Contains("\"AirWare_21222_27118\"", TestDevice.Shown(output, "leftXPlusLayout", "AirWareSpinnerText"));
        }

        /// <summary>
        /// Bluetooth telemetry turned on in the IX20's system settings: at the next start the
        /// dashboard asks to turn Bluetooth on and, allowed, starts relaying telemetry. Catches the
        /// setting hidden, or the request to turn Bluetooth on left unanswered.
        /// </summary>
        [Fact]
        public void BluetoothTelemetryStartsAtTheNextStart()
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardSettingsButton", "item GridView 0", "check switchBluetoothTelem",
                "back", "wait 1000", "back", "wait 1000" }).ToArray());

            var output = device.Run("wait 1000");
            Assert.Contains("activity: external android.bluetooth.adapter.action.REQUEST_ENABLE", output);
            Assert.Contains("toast: Notice_BluetoothTelemetryEnabled", output);
        }

        /// <summary>
        /// The three-axis gyro turned on in the IX12's aircraft options: its screen hides the
        /// channel row with the switch on Inhibit and shows it with a switch chosen (the screen's
        /// "no switch" was numbered apart from the selector's Inhibit, so the row always showed).
        /// </summary>
        [Fact]
        public void ThreeAxisGyroShowsItsChannelRowOnlyWithASwitch()
        {
            var device = new TestDevice("IX12");
            var open = new[] { "click DashboardModelSetupButton", "item GridView 4" };
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 2",
                "click AircraftOptionsText", "check Gyro3AxisSwitch", "wait 500", "back", "back", "wait 500" }).ToArray());

            Assert.EndsWith(" gone", TestDevice.Shown(device.Run(open.Append("screen").ToArray()), "ChanLinearLayout3"));
            var output = device.Run(open.Concat(new[] { "clickin switchAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "wait 800", "screen" }).ToArray());
            Assert.Equal("ChanLinearLayout3 LinearLayout", TestDevice.Shown(output, "ChanLinearLayout3"));
        }
    }
}
