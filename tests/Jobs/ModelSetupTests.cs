/*
 * Drives a radio app on test devices through its model setup menu and checks that each choice
 * either shows again when its screen is reopened or is written to the model's JSON file.
 * ModelSetupDevices builds one device per model type and records the order of that device's menu
 * titles. The test class gets it through IClassFixture, so xUnit builds it once and every test
 * works on the same four devices, whose state earlier tests may have changed. Setup turns a title
 * into the menu position recorded for it. Reopen and ModelFile then read back what a test set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// IX20 devices after their first start, one per model type: the first model (a plane), and a
    /// helicopter, a sailplane and a multirotor each added as the user adds one (model select,
    /// add, default model, type).
    /// </summary>
    public class ModelSetupDevices
    {
        /// <summary>
        /// Keyed by "plane", "heli", "sail" and "multi", the names the tests pass to Setup, Reopen
        /// and ModelFile.
        /// </summary>
        public readonly Dictionary<string, TestDevice> Devices = new Dictionary<string, TestDevice>();
        /// <summary>The model setup menu's titles in the order it shows them, per device.</summary>
        public readonly Dictionary<string, List<string>> Menus = new Dictionary<string, List<string>>();

        /// <summary>
        /// Every device is built and set up here, before any test runs, so a failing command
        /// sequence fails the whole test class.
        /// </summary>
        public ModelSetupDevices()
        {
            // Each array index is also the grid position picked in the add-model dialog: index 1
            // clicks item GridView 1 for "heli", index 3 clicks item GridView 3 for "multi".
            string[] types = { "plane", "heli", "sail", "multi" };
            for (int type = 0; type < types.Length; type++)
            {
                var device = new TestDevice("IX20");
                // Overlay permission is given before any other command on the new device.
                device.Run(TestDevice.GiveOverlayPermission);
                // The plane (index 0) keeps the model the device starts with, while the other
                // types each add a new default model and confirm the dialog.
                if (type > 0)
                    device.Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu AddANewModel",
                        "click ModelProfileSelectDefaultModelButton", $"item GridView {type}", "click DialogButtonRight", "wait 500");
                // The device is stored under its type name before its menu is read, so Devices and
                // Menus always share the same keys.
                Devices[types[type]] = device;
                // Opens the model setup menu, dumps the screen and keeps the quoted text of every
                // CellTitle line in screen order; a title's index in this list is the GridView
                // position Setup clicks later.
                Menus[types[type]] = Regex.Matches(device.Run("click DashboardRadioSetupButton", "screen"), "CellTitle TextView \"(.*)\"")
                    .Select(m => m.Groups[1].Value).ToList();
            }
        }
    }

    /// <summary>
    /// The model setup menu's jobs, done from the dashboard's model setup button as the user does.
    /// </summary>
    public class ModelSetupTests : IClassFixture<ModelSetupDevices>
    {
        /// <summary>
        /// The same fixture instance for every test in the class.
        /// </summary>
        private readonly ModelSetupDevices _devices;

        public ModelSetupTests(ModelSetupDevices devices) { _devices = devices; }

        /// <summary>Opens the menu entry with this title on the model type's device, then runs the commands.</summary>
        private string Setup(string type, string title, params string[] then)
        {
            // IndexOf gives -1 when this type's menu has no such title, for example
            // "Swash_Plate_Type" looked up on the plane.
            int position = _devices.Menus[type].IndexOf(title);
            // Stops the test with the title named in the message instead of clicking item -1.
            Assert.True(position >= 0, title + " is not in the model setup menu");
            // The menu navigation is put in front of the caller's commands so they all run in one
            // Run call, and the assertions get one output string.
            return _devices.Devices[type].Run(new[] { "click DashboardRadioSetupButton", $"item GridView {position}" }.Concat(then).ToArray());
        }

        /// <summary>The commands that leave the screen for the menu and open the same entry again.</summary>
        private string[] Reopen(string type, string title) =>
            new[] { "back", "wait 700", $"item GridView {_devices.Menus[type].IndexOf(title)}", "screen" };

        /// <summary>
        /// Parses every JSON file in the device's ISPM folder and takes the one whose StartTime
        /// sorts highest, then reads that file again and returns it; First throws when the folder
        /// has no JSON file.
        /// </summary>
        private JObject ModelFile(string type) =>
            JObject.Parse(File.ReadAllText(Directory.GetFiles(_devices.Devices[type].Files("ISPM"), "*.json")
                .Select(f => (f, JObject.Parse(File.ReadAllText(f)))).OrderByDescending(m => (string)m.Item2["StartTime"]).First().f));

        /// <summary>
        /// Most tests below pick an option, back out with Reopen, open the same entry again and
        /// read the last screen, so they pass only if the choice outlived leaving the screen.
        /// </summary>
        [Fact]
        public void FrameRateChosenStaysWithTheModel()
        {
            var output = Setup("plane", "Frame_Rate", new[] { "click AirWareSpinnerText", "item SpinnerOptions 1" }
                .Concat(Reopen("plane", "Frame_Rate")).ToArray());

            Assert.Contains("\"AirWare_14868_10218\"", TestDevice.Shown(output, "frameRateSpinner", "AirWareSpinnerText"));
        }

        [Fact]
        public void WingTypePickerShowsEachTypesName()
        {
            // The wing picker's screen is dumped while it is open, and the test then backs out of
            // it without picking anything.
            var output = Setup("plane", "Aircraft_type", "click WingLayout", "screen", "back", "wait 500");

            // Equal rather than Contains, so the cell title text must match exactly.
            Assert.Equal("CellTitle TextView \"AirWare_18406_19113\"", TestDevice.Shown(output, "GridView", "CellTitle"));
        }

        [Fact]
        public void PlaneWingAndTailTypesPickedShowOnTheAircraftTypeScreen()
        {
            // There is no Reopen here; the screen is dumped straight after both pickers return, so
            // this checks that the labels update on return.
            var output = Setup("plane", "Aircraft_type", "click WingLayout", "item GridView 1", "click TailLayout", "item GridView 1", "screen");

            Assert.Contains("\"AirWare_3699_12255\"", TestDevice.Shown(output, "WingTypeLabel"));
            Assert.Contains("\"AirWare_31003_85785\"", TestDevice.Shown(output, "TailTypeLabel"));
        }

        [Fact]
        public void SailplaneWingTypePickedShowsAndItsMotorSwitchStays()
        {
            // Picks wing option 1 and switch option 1, then reopens the screen; the slash path
            // names the spinner text under SwitchSelector.
            var output = Setup("sail", "Sail_Plane_Type", new[] { "click WingLayout", "item GridView 1",
                "clickin SwitchSelector/AirWareSpinnerText", "item SpinnerOptions 1" }.Concat(Reopen("sail", "Sail_Plane_Type")).ToArray());

            Assert.Contains("\"AirWare_3699_12255\"", TestDevice.Shown(output, "WingTypeLabel"));
            // Passes whatever option 1 shows, as long as the old text is no longer on the switch
            // spinner.
            Assert.DoesNotContain("\"AirWare_16853_13370\"", TestDevice.Shown(output, "SwitchSelector", "AirWareSpinnerText"));
        }

        [Fact]
        public void MultirotorLayoutAndFpvRacerStay()
        {
            // Picks rotor option 1 and checks the FPV racer switch before reopening.
            var output = Setup("multi", "Aircraft_type", new[] { "clickin RotorTypeSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "check FPVRacerSwitch" }.Concat(Reopen("multi", "Aircraft_type")).ToArray());

            Assert.Contains("\"Quad_rotors\"", TestDevice.Shown(output, "RotorTypeSpinner", "AirWareSpinnerText"));
            Assert.Contains("checked", TestDevice.Shown(output, "FPVRacerSwitch"));
        }

        [Fact]
        public void SwashplateTypeChosenStays()
        {
            var output = Setup("heli", "Swash_Plate_Type", new[] { "check SwashTypeRadio1" }.Concat(Reopen("heli", "Swash_Plate_Type")).ToArray());

            // Radio 1 must read checked and radio 0 unchecked, so the choice moved rather than
            // both being set.
            Assert.EndsWith("\"\" checked", TestDevice.Shown(output, "SwashTypeRadio1"));
            Assert.EndsWith("unchecked", TestDevice.Shown(output, "SwashTypeRadio0"));
        }

        [Fact]
        public void CountdownMinutesSetAreInTheModelFile()
        {
            // The slider is set to 8 and confirmed, then the test leaves both screens before
            // ModelFile reads the file.
            Setup("plane", "Timer", "click FirstValue", "progress slider 8", "click OkButton", "wait 1200", "back", "back");

            // The minutes set on the slider must appear as DownMinutes under timerFirstViewModel.
            Assert.Equal(8, (int)ModelFile("plane")["timerFirstViewModel"]["DownMinutes"]);
        }

        [Fact]
        public void FirstTimersStartAlertTypedIsOnItsReport()
        {
            // Types GO into the timer-start alert on the first tab, then leaves three screens
            // before the file is read.
            Setup("plane", "Timer", "click TimerAlertsButton", "click rvaTimerStart/rvaVoiceAlertEditText",
                "text customKeyboardText GO", "click customKeyboardOkButton", "back", "back", "back");

            var reports = ModelFile("plane")["AudioEvent"]["TimerReportList"];
            // Expects exactly three reports in the list.
            Assert.Equal(3, reports.Count());
            // Single also requires exactly one report with TimertAlertType 0; it throws when there
            // are none or several.
            Assert.Equal("GO", (string)reports.Single(r => (int)r["TimertAlertType"] == 0)["TimerStart"]["_IContent"]["data"]);
        }

        [Fact]
        public void TimerAlertsOpenedAndLeftKeepTheirStoredTexts()
        {
            // Opens and leaves the alerts on tab 0 and then on tab 1 without typing anything, so
            // the texts checked below are whatever those screens store.
            Setup("multi", "Timer", "click TimerAlertsButton", "back", "tab TabLayout 1", "wait 500", "click TimerAlertsButton", "back", "back", "back");
            // Starts the lap timer screen directly and leaves it, so the report of type 2 is also
            // opened and left.
            _devices.Devices["multi"].Run("start AirWare.UI.Views.Audio_Events.LapTimerActivity", "back");

            var reports = ModelFile("multi")["AudioEvent"]["TimerReportList"];
            // Each (type, stage) pair is looked up by its alert type and its stage property, and
            // the eight texts are compared in order: four stages for type 0, three for type 1 and
            // one for type 2.
            Assert.Equal(new[] { "TIMER START", "TIMER STOP", "TIME REMAINING $TIMER1_MIN", "TIMER EXPIRED", "TIMER START", "TIMER STOP", "TIMER EXPIRED", "Lap TIMER EXPIRED" },
                new[] { (0, "TimerStart"), (0, "TimerStop"), (0, "EveryMinuteDown"), (0, "Expiration"), (1, "TimerStart"), (1, "TimerStop"), (1, "Expiration"), (2, "Expiration") }
                    .Select(stage => (string)reports.Single(r => (int)r["TimertAlertType"] == stage.Item1)[stage.Item2]["_IContent"]["data"]));
        }

        [Fact]
        public void TemperatureSensorsMaximumAlarmIsInTheModelFile()
        {
            // Opens sensor list item 0 and then item 1, types 120 as the maximum, confirms it with
            // done and saves.
            Setup("plane", "Telemetry", "item GridView 0", "item GridView 1", "text maxControl/nteEditText 120",
                "done maxControl/nteEditText", "click SaveButton", "back", "back");

            var model = ModelFile("plane");
            // The sensor setup is kept as a JSON string inside the model, so the value is matched
            // as text, including the ".0" of the number.
            Assert.Contains("\"MaxVal\":120.0", (string)model["telemetryConfiguration"]["SensorConfigurations"][0]["_configurationAsJson"]);
            // The single warning whose SensorName ends with " Max" must hold 120 under the
            // property spelled "Thrashold".
            Assert.Equal(120, (double)model["AudioEvent"]["TelemetryWarnings"].Single(w => ((string)w["SensorName"]).EndsWith(" Max"))["AssociatedAttribute"]["Thrashold"]);
        }

        [Fact]
        public void TelemetryUnitsAndPriorityMonitorAreInTheModelFile()
        {
            // Picks units option 1 and checks priority monitor in the telemetry settings, then
            // leaves three screens.
            Setup("sail", "Telemetry", "click SettingsButton", "clickin UnitsAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "check PriorityMonitorSwitch", "back", "back", "back");

            var setting = ModelFile("sail")["TelemetrySetting"];
            Assert.Equal(1, (int)setting["UnitKey"]);
            Assert.True((bool)setting["PriorityMonitorEnable"]);
        }

        [Fact]
        public void TemperatureSensorPutInAnOverviewPanelCellIsInTheModelFile()
        {
            // Saves a sensor, then in the overview setup opens the first panel, chooses the 2x2
            // layout and puts sensor-type item 4 in row 2, column 2.
            Setup("heli", "Telemetry", "item GridView 0", "item GridView 1", "click SaveButton", "click OverViewSetupButton",
                "click ListView/0/imgviewArrow", "click layout_2x2_image", "click previewRow2Col2", "item LstAvailableSensorTypes 4",
                "back", "back", "back", "back");

            var panel = ModelFile("heli")["telemetryConfiguration"]["TelemetryDashboard"]["Panels"][0];
            // A 2x2 layout stores two columns.
            Assert.Equal(2, (int)panel["ColumnCount"]);
            // The rows and columns of CellMap start at 0, so [1][1] is the cell picked as
            // previewRow2Col2.
            Assert.Equal("$RPM_TEMPERATURE", (string)panel["CellMap"][1][1]["MacroName"]);
        }

        [Fact]
        public void ManualTelemetryLogSettingsAreInTheModelFile()
        {
            // Picks mode option 1, types Flight and confirms it with done, then checks the
            // one-time switch.
            Setup("multi", "Telemetry", "click FileSettingsButton", "clickin ModeSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "text FileName Flight", "done FileName", "check OneTimeSwitch", "back", "back", "back");

            var logging = ModelFile("multi")["telemetryConfiguration"]["FileLoggingConfiguration"];
            Assert.Equal(1, (int)logging["Mode"]);
            Assert.Equal("Flight", (string)logging["FileName"]);
            Assert.True((bool)logging["OneTime"]);
        }

        [Fact]
        public void LogFileNameTypedWithoutDoneIsInTheModelFile()
        {
            // Like the test above, but the name is never confirmed with done, so the typed text
            // alone must reach the file.
            Setup("sail", "Telemetry", "click FileSettingsButton", "clickin ModeSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "text FileName Field", "back", "back", "back");

            Assert.Equal("Field", (string)ModelFile("sail")["telemetryConfiguration"]["FileLoggingConfiguration"]["FileName"]);
        }

        [Fact]
        public void PlaneTrimModeChosenStays()
        {
            // The path leads to the mode spinner inside aileronControl.
            var output = Setup("plane", "Trim_Setup", new[] { "clickin aileronControl/modeSpinner/AirWareSpinnerText", "item SpinnerOptions 1" }
                .Concat(Reopen("plane", "Trim_Setup")).ToArray());

            Assert.Contains("\"AirWare_4261_12221\"", TestDevice.Shown(output, "aileronControl", "modeSpinner", "AirWareSpinnerText"));
        }

        [Fact]
        public void HelicopterHoverThrottleTrimChosenStays()
        {
            // Spinner option 4 is expected to read "Left Knob" after reopening.
            var output = Setup("heli", "Trim_Setup", new[] { "clickin hovThrTrim/AirWareSpinnerText", "item SpinnerOptions 4" }
                .Concat(Reopen("heli", "Trim_Setup")).ToArray());

            Assert.Contains("\"Left Knob\"", TestDevice.Shown(output, "hovThrTrim", "AirWareSpinnerText"));
        }

        [Fact]
        public void MultirotorTrimChannelOfAFlightModeStays()
        {
            // Turns on roll and pitch, then picks option 1 on the roll spinner and option 7 on the
            // pitch spinner.
            var output = Setup("multi", "TrimConfig", new[] { "check rollSwitch", "clickin rollAirWareSpinner2/AirWareSpinnerText", "item SpinnerOptions 1",
                "check pitchSwitch", "clickin pitchAirWareSpinner2/AirWareSpinnerText", "item SpinnerOptions 7" }
                .Concat(Reopen("multi", "TrimConfig")).ToArray());

            Assert.Contains("\"Altitude Trim\"", TestDevice.Shown(output, "rollAirWareSpinner2", "AirWareSpinnerText"));
            Assert.Contains("\"Left Top TrimD\"", TestDevice.Shown(output, "pitchAirWareSpinner2", "AirWareSpinnerText"));
            Assert.EndsWith("\"\" checked", TestDevice.Shown(output, "rollSwitch"));
        }

        /// <summary>
        /// Runs once for each type, on that type's shared device.
        /// </summary>
        [Theory]
        [InlineData("plane")]
        [InlineData("sail")]
        public void FlightModeSwitchChosenStays(string type)
        {
            var output = Setup(type, "Flight_Mode_Setup", new[] { "clickin SwitchASelector/AirWareSpinnerText", "item SpinnerOptions 2" }
                .Concat(Reopen(type, "Flight_Mode_Setup")).ToArray());

            Assert.DoesNotContain("\"AirWare_16853_13370\"", TestDevice.Shown(output, "SwitchASelector", "AirWareSpinnerText"));
        }

        [Fact]
        public void ChannelInputChosenStays()
        {
            // Clicks the spinner at index 3 in leftInputLayout and picks option 3 on it.
            var output = Setup("plane", "AirWare_30309_75375", new[] { "click leftInputLayout/3/AirWareSpinnerText", "item SpinnerOptions 3" }
                .Concat(Reopen("plane", "AirWare_30309_75375")).ToArray());

            // Only the output after the last screen dump is searched, so earlier dumps don't shift
            // the match indices; Substring throws if the output holds no "screen:".
            var inputs = Regex.Matches(output.Substring(output.LastIndexOf("screen:")), "AirWareSpinnerText TextView \"(.*)\"");
            // inputs[3] is the fourth spinner text on that screen, the one changed above.
            Assert.Equal("AirWare_21222_27118", inputs[3].Groups[1].Value);
        }

        [Fact]
        public void AnalogSwitchPointStays()
        {
            // The test expects slider progress 150 to show as "50" in FirstValue.
            var output = Setup("plane", "Analog_Switch_Setup", new[] { "progress aileAnalogSwitch/FirstSeekBar/slider 150", "wait 300" }
                .Concat(Reopen("plane", "Analog_Switch_Setup")).ToArray());

            Assert.Contains("\"50\"", TestDevice.Shown(output, "aileAnalogSwitch", "FirstValue"));
        }

        [Fact]
        public void DigitalSwitchPositionValueStays()
        {
            // A switch has to be picked before its position setting is set, and it is picked again
            // after Reopen before the final screen dump.
            var pickSwitch = new[] { "clickin switchAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2" };
            var output = Setup("plane", "Digital_Switch_Setup", pickSwitch.Append("progress Position0Setting/slider 80")
                .Concat(Reopen("plane", "Digital_Switch_Setup")).Concat(pickSwitch).Append("screen").ToArray());

            Assert.Contains("80/100", TestDevice.Shown(output, "Position0Setting", "slider"));
        }

        [Fact]
        public void SerialProtocolAndExternalPowerStay()
        {
            var output = Setup("plane", "Serial_Port_Setup", new[] { "click AirWareSpinnerText", "item SpinnerOptions 1", "check SwitchExtPwr" }
                .Concat(Reopen("plane", "Serial_Port_Setup")).ToArray());

            Assert.Contains("\"CrossFire\"", TestDevice.Shown(output, "serialPort", "AirWareSpinnerText"));
            Assert.EndsWith("\"\" checked", TestDevice.Shown(output, "SwitchExtPwr"));
        }

        [Fact]
        public void WiredTrainerModeChosenStays()
        {
            // Reopen cannot be used here, because it reopens a menu entry and this test must
            // reopen row 0 of the trainer list.
            var output = Setup("plane", "Trainer", "item TrainerListView 0", "clickin trainerAirWareSpinner1/AirWareSpinnerText",
                "item SpinnerOptions 1", "back", "wait 700", "item TrainerListView 0", "screen");

            Assert.Contains("\"ProgrammableMaster\"", TestDevice.Shown(output, "trainerAirWareSpinner1", "AirWareSpinnerText"));
        }

        [Fact]
        public void SwitchStartWarningAddedIsInTheModelFile()
        {
            // Adds one switch warning and picks switch option 3 for it, then leaves four screens.
            Setup("heli", "Model_Start_Warnings", "click SwitchButton", "click imgAddSwitchWarning",
                "clickin switchSelectorSwitchWarning/AirWareSpinnerText", "item SpinnerOptions 3", "back", "back", "back", "back");

            // Single requires exactly one switch warning in the model file.
            var warning = ModelFile("heli")["AudioEvent"]["ModelStartWarningList"]["SwitchList"].Single();
            Assert.Equal(120, (int)warning["ModelStartSwitchEvent"]["EventId"]);
        }

        [Fact]
        public void LongPressOnBindBindsTheReceiver()
        {
            // Long-presses the dialog's right button, then waits six seconds before dumping the
            // screen.
            var output = Setup("heli", "Bind", "longclick DialogButtonRight", "wait 6000", "screen");

            Assert.Contains("AirWare_33756_108792", TestDevice.Shown(output, "DialogMessage"));
        }
    }
}
