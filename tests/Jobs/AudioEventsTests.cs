using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// The audio events of the selected model, each set on its screen of the Model Setup menu's
    /// Audio Events list on a new IX20, and read back from the model file written on leaving.
    /// </summary>
    public class AudioEventsTests
    {
        private readonly TestDevice _device = new TestDevice("IX20");

        /// <summary>Starts a new device (first start) and opens the Audio Events screen at this place of its list.</summary>
        private string Run(int screen, params string[] steps) =>
            _device.Run(TestDevice.GiveOverlayPermission
                .Concat(new[] { "click DashboardRadioSetupButton", "item GridView 6", "item GridView " + screen })
                .Concat(steps).ToArray());

        /// <summary>Types a report's text on the keyboard screen its field opens.</summary>
        private static string[] Type(string field, string text) =>
            new[] { "click " + field, "text customKeyboardText " + text, "click customKeyboardOkButton" };

        private static string[] Steps(params object[] steps) => steps.SelectMany(s => s as string[] ?? new[] { (string)s }).ToArray();

        private JToken AudioEvent => JObject.Parse(File.ReadAllText(Directory.GetFiles(_device.Files("ISPM"), "*.json").Single()))["AudioEvent"];

        /// <summary>A new report on a list screen, for the second switch of the switch selector.</summary>
        private static readonly string[] NewReportOnSecondSwitch = { "click imageButtonPlusLayout", "click ListView/0/imgviewArrow" };

        [Fact]
        public void BindingAlertTextAndSwitchAreStored()
        {
            Run(9, Steps(Type("rvaAlertControlTelemetry/rvaVoiceAlertEditText", "TELEMETRY READY"), "check DisplayEnabledSwitchBindFailed off", "back", "back"));

            var alerts = AudioEvent["BindingAlerts"];
            Assert.Equal("TELEMETRY READY", (string)alerts[2]["ReportData"]["data"]);
            Assert.False((bool)alerts[3]["IsEnable"]);
        }

        [Fact]
        public void CenterToneTakesTheChosenKindAndText()
        {
            Run(7, Steps("click rvaAlertControlAil/AirWareSpinnerText", "item SpinnerOptions 1", Type("rvaAlertControlAil/rvaVoiceAlertEditText", "CENTER"), "back", "back"));

            var tone = AudioEvent["CenterTones"][3]["ReportData"];
            Assert.Equal(2, (int)tone["type"]);
            Assert.Equal("CENTER", (string)tone["data"]);
        }

        [Fact]
        public void CustomReportSpeaksOnTheChosenSwitchPosition()
        {
            Run(5, Steps(NewReportOnSecondSwitch, "click SwitchSelector/AirWareSpinnerText", "item SpinnerOptions 2",
                "click SwitchSelector/SwitchValue1/ToggleButton", Type("rvaCustomReport/rvaVoiceAlertEditText", "GEAR DOWN"), "back", "back", "back"));

            var report = AudioEvent["CustomReports"].Single();
            Assert.NotEqual(0, (int)report["AssociatedCustomSwitch"]["EventId"]);
            Assert.Equal(new[] { 1 }, report["ActiveCustomPos"].Values<int>());
            Assert.Equal("GEAR DOWN", (string)report["CReports"][0]["data"]);
        }

        [Fact]
        public void PreflightChecklistGetsItsItemAndExecution()
        {
            Run(11, Steps("click imageButtonPlus", Type("container/0/rvaVoiceAlertEditText", "CHECK CONTROLS"),
                "click preCheckListAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "check DisplayEnabledSwitch", "back", "back"));

            var checklist = AudioEvent["PreflightCheckLists"];
            Assert.Equal(2, (int)checklist["Execute"]);
            Assert.True((bool)checklist["Modulation"]);
            var item = checklist["CReports"].Single()["_IContent"];
            Assert.Equal("CHECK CONTROLS", (string)item["data"]);
            Assert.Equal(2, (int)item["type"]);
        }

        [Fact]
        public void SpokenFlightModeTextIsStored()
        {
            Run(8, Steps(Type("SpokenFlightModeListView/0/rvaVoiceAlertEditText", "CRUISE"), "back", "back"));

            Assert.Equal("CRUISE", (string)AudioEvent["SpokenFlightModes"][0]["FlightModeReports"]["data"]);
        }

        [Fact]
        public void SteppingReportHasItsSwitchPositionsAndSteps()
        {
            Run(3, Steps(NewReportOnSecondSwitch, "click SwitchSelector/AirWareSpinnerText", "item SpinnerOptions 2",
                "click SwitchSelector/SwitchValue1/ToggleButton", "click imageButtonPlusLayout",
                Type("container/0/rvaVoiceAlertEditText", "STEP ONE"), "check DisplayEnabledSwitch", "back", "back", "back"));

            var report = AudioEvent["SteppingReports"].Single();
            Assert.Equal(new[] { 1 }, report["ActiveSteppingPos"].Values<int>());
            Assert.True((bool)report["AutoCycleSwitch"]);
            Assert.Equal("STEP ONE", (string)report["SReports"][0]["data"]);
        }

        [Fact]
        public void SwitchChangeReportSpeaksForEachPosition()
        {
            Run(2, Steps(NewReportOnSecondSwitch, "click switchAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                Type("Position1Setting/rvaVoiceAlertEditText", "FLAPS HALF"), "back", "back", "back"));

            var report = AudioEvent["SwitchReports"].Single();
            Assert.NotEqual(0, (int)report["AssociatedSwitch"]["EventId"]);
            Assert.Equal("FLAPS HALF", (string)report["Reports"][1]["data"]);
        }

        [Fact]
        public void TouchReportSpeaksOnReleaseWhenNotActiveOnTouch()
        {
            Run(4, Steps(NewReportOnSecondSwitch, "click switchAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2",
                "check activationSwitch off", Type("Position0Setting/rvaVoiceAlertEditText", "TOUCHED"), "back", "back", "back"));

            var report = AudioEvent["TouchReports"].Single();
            Assert.False((bool)report["ActiveOnTouch"]);
            Assert.Equal("TOUCHED", (string)report["Reports"][0]["data"]);
        }

        [Fact]
        public void TrainerReportsKeepTheirKindAndTakeTheChanges()
        {
            Run(10, Steps("check SwitchStudent off", Type("rvaAlertControlInstructor/rvaVoiceAlertEditText", "YOU HAVE CONTROL"), "back", "back"));

            var report = AudioEvent["TrainerStateReport"];
            Assert.False((bool)report["StudentSwitch"]);
            Assert.Equal("YOU HAVE CONTROL", (string)report["Instructor"]["_IContent"]["data"]);
            Assert.Equal(2, (int)report["Instructor"]["_IContent"]["type"]);
        }

        [Fact]
        public void TrimReportDetailChangesOnlyWhatTheUserChose()
        {
            var output = Run(1, Steps("click trimReportBValue", "click rvaControlUp/AirWareSpinnerText", "item SpinnerOptions 1",
                Type("rvaControlUp/rvaVoiceAlertEditText", "AILERON UP"), "back", "screen", "back", "back"));

            Assert.Contains("screen: AirWare.UI.Views.Audio_Events.TrimReportsActivity", output);
            var aileron = AudioEvent["TrimReportList"].Single(t => (int)t["AssociatedTrim"]["EventId"] == 151);
            Assert.Equal(3, (int)aileron["TrimReports"][0]["type"]);
            Assert.Equal("AILERON UP", (string)aileron["TrimReports"][0]["data"]);
            Assert.Equal(new[] { 1, 1 }, aileron["TrimReports"].Skip(1).Select(c => (int)c["type"]));
            Assert.Equal(2, (int)aileron["ExclusiveVoice"]["type"]);
        }

        [Fact]
        public void TelemetryWarningCanBeSwitchedOff()
        {
            var output = Run(6, "check listTelemetryWarnings/3/switchTelemtryWarningList off", "screen", "back", "back");

            Assert.Contains("\"Frames $QOS_F\"", output);
            var holds = AudioEvent["TelemetryWarnings"].Single(w => (string)w["Warning"]["data"] == "Holds $QOS_H");
            Assert.False((bool)holds["Enable"]);
            Assert.DoesNotContain("No Data", (string)holds["SensorName"]);
        }

        [Fact]
        public void ModelStartAlertTextIsStored()
        {
            Run(12, Steps(Type("rvaAlertControlTelemetryWarning/rvaVoiceAlertEditText", "THROTTLE HIGH"), "back", "back"));

            var alert = AudioEvent["ModelStartWarningList"]["AnalogInputList"][0]["AnalogInputContent"];
            Assert.Equal("THROTTLE HIGH", (string)alert["data"]);
        }

        [Fact]
        public void SystemSoundsAreKeptForTheNextStart()
        {
            Run(13, Steps(Type("rvaBatteryWarning/rvaVoiceAlertEditText", "BATTERY LOW"), "back", "back"));

            var output = _device.Run("click DashboardRadioSetupButton", "item GridView 6", "item GridView 13", "screen");
            Assert.Contains("rvaVoiceAlertEditText EditText \"BATTERY LOW\"", output);
        }

        [Fact]
        public void SecondTimersAlertIsSetOnItsReport()
        {
            Run(0, Steps("item GridView 1", Type("rvaTimerStart/rvaVoiceAlertEditText", "GO"), "back", "back", "back"));

            var reports = AudioEvent["TimerReportList"];
            Assert.Equal(3, reports.Count());
            Assert.Equal("GO", (string)reports.Single(r => (int)r["TimertAlertType"] == 1)["TimerStart"]["_IContent"]["data"]);
        }

        [Fact]
        public void SystemSoundsVolumeIsKeptForTheNextStart()
        {
            Run(13, "click SoundButton", "progress VolumeSeekBar 45", "back", "back", "back");

            var output = _device.Run("click DashboardRadioSetupButton", "item GridView 6", "item GridView 13", "click SoundButton", "screen");
            Assert.Contains("VolumeSeekBar SeekBar 45/100", output);
        }

        /// <summary>
        /// The timer reports' volume chosen on one model is not laid over the timers of the model
        /// selected next when its Timer Reports open (the volume was kept for every model).
        /// </summary>
        [Fact]
        public void TimerReportsVolumeStaysWithItsModel()
        {
            var device = new TwoModelDevice().Device;
            device.Run("click DashboardRadioSetupButton", "item GridView 6", "item GridView 0", "click SoundButton", "progress VolumeSeekBar 30", "back", "back", "back", "back",
                "click DashboardModelSelect", "item ModelSelectGridView 0", "click ModelProfileSelectModelButton", "wait 2000", "back", "back",
                "click DashboardRadioSetupButton", "item GridView 6", "item GridView 0", "back", "back", "back");

            var model = Directory.GetFiles(device.Files("ISPM"), "*.json").Select(f => JObject.Parse(File.ReadAllText(f))).Single(m => (string)m["Name"] == "Model");
            Assert.Equal(-1, (double)model["AudioEvent"]["TimerReportList"][0]["TimerStart"]["_IContent"]["Volume"]);
        }

        /// <summary>
        /// A centre tone set for the aileron (spoken) and the rudder (a vibration) sounds as its own
        /// stick passes through its centre (the CP stand-in sent no centre report, and the screen
        /// kept the aileron's row where the tones' list has the rudder's).
        /// </summary>
        [Fact]
        public void CenterToneSoundsForItsOwnStick()
        {
            var moves = Run(7, Steps("click rvaAlertControlAil/AirWareSpinnerText", "item SpinnerOptions 1", Type("rvaAlertControlAil/rvaVoiceAlertEditText", "AILERON CENTER"),
                "click rvaAlertControlRudder/AirWareSpinnerText", "item SpinnerOptions 2", "back", "back", "back", "screen",
                "stick ID_AILERON_STICK 40", "stick ID_AILERON_STICK -40", "wait 500", "screen", "stick ID_RUDDER_STICK 40", "stick ID_RUDDER_STICK 0", "wait 500", "screen")).Split("screen: ");

            Assert.Contains("speak: AILERON CENTER", moves[1]);
            Assert.DoesNotContain("vibrate", moves[1]);
            Assert.Contains("vibrate 200", moves[2]);
            Assert.DoesNotContain("speak: AILERON", moves[2]);
        }

        /// <summary>
        /// The IX12, which has no touch switches, lists no touch reports in its Audio Events menu
        /// (it listed them, and they never fired).
        /// </summary>
        [Fact]
        public void TheIX12ListsNoTouchReports()
        {
            var output = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 6", "screen" }).ToArray());

            Assert.Contains("Timer_Reports", output);
            Assert.DoesNotContain("Touch_Reports", output);
        }

        /// <summary>A centre tone of kind Tone plays the plain beep (Processing1 had no sample, so it was silent).</summary>
        [Fact]
        public void CenterToneOfKindToneBeeps()
        {
            var moves = Run(7, "click rvaAlertControlAil/AirWareSpinnerText", "item SpinnerOptions 0", "back", "back", "back", "screen",
                "stick ID_AILERON_STICK 40", "stick ID_AILERON_STICK -40", "wait 500").Split("screen: ")[1];

            Assert.Contains("sound: play beep", moves);
        }

        /// <summary>The stored volume is used from the start (reports were spoken at stream volume 0 until the Volume screen opened).</summary>
        [Fact]
        public void ReportsAreSpokenAtTheStoredVolumeAfterARestart()
        {
            Run(7, Steps("click rvaAlertControlAil/AirWareSpinnerText", "item SpinnerOptions 1", Type("rvaAlertControlAil/rvaVoiceAlertEditText", "AILERON CENTER"),
                "back", "back", "back", "click DashboardSoundButton", "progress VolumeSeekBar 60", "back"));

            var moves = _device.Run("screen", "stick ID_AILERON_STICK 40", "stick ID_AILERON_STICK -40", "wait 500").Split("screen: ")[1];
            Assert.Contains("sound: volume Music 9", moves);
            Assert.Contains("speak: AILERON CENTER", moves);
        }

        /// <summary>The trim reports list names each kind by its own name (it showed an alias, such as PLAYSOUND).</summary>
        [Fact]
        public void TrimReportsListNamesEachKindByItsOwnName()
        {
            var output = Run(1, "click trimReportBValue", "click rvaControlUp/AirWareSpinnerText", "item SpinnerOptions 1", "back", "screen");

            Assert.Contains("trimReportBValue TextView \"VIBE | TONE | TONE\"", output);
        }

        /// <summary>
        /// On the IX12, a centre tone set to Voice with a text and then to Tone beeps (the field kept
        /// the Voice text, saved as the Tone's sound file name, so the tone was silent).
        /// </summary>
        [Fact]
        public void CenterToneSetToToneAfterAVoiceTextBeeps()
        {
            var moves = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Concat(Steps("click DashboardRadioSetupButton", "item GridView 6", "item GridView 6",
                "click rvaAlertControlRudder/AirWareSpinnerText", "item SpinnerOptions 1", Type("rvaAlertControlRudder/rvaVoiceAlertEditText", "MID STICK"), "wait 500",
                "click rvaAlertControlRudder/AirWareSpinnerText", "item SpinnerOptions 0", "back", "back", "back", "screen",
                "stick ID_RUDDER_STICK 50", "stick ID_RUDDER_STICK 0", "wait 500")).ToArray()).Split("screen: ")[1];

            Assert.Contains("sound: play beep", moves);
        }
    }
}
