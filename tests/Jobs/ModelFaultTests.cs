using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Faults on the start, model management and model adjust paths, each tried as a user does:
    /// the result shows on a screen opened anew, or after the app starts again.
    /// </summary>
    public class ModelFaultTests : IClassFixture<StartedDevices>, IClassFixture<TwoModelDevice>
    {
        private readonly StartedDevices _devices;
        private readonly TwoModelDevice _twoModels;

        public ModelFaultTests(StartedDevices devices, TwoModelDevice twoModels) { _devices = devices; _twoModels = twoModels; }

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

        /// <summary>
        /// A model file that cannot be read, picked for import, gets a toast with the error and the
        /// file on a line of its own (the toast showed a literal "/n" between them). The picker
        /// lists by name after "..": the folder 0import first, then its one file.
        /// </summary>
        [Fact]
        public void AnUnreadableImportFileIsNamedOnALineOfItsOwn()
        {
            var device = _devices.IX20;
            var file = Path.Combine(device.Folder, "sdcard", "0import", "broken.ispm");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "not a model");

            var (_, output) = device.RunToTheEnd("click DashboardModelSelect", "click HeaderBarMoreButton", "menu ImportModel",
                "item filePickerList 1", "item filePickerList 1", "click filePickerOk", "wait 1500");

            var toast = output.Split('\n').Select(l => l.TrimEnd('\r')).SkipWhile(l => !l.StartsWith("toast: File Parsing Error... ")).Take(2).ToArray();
            Assert.Equal(file, toast[1]);
        }

        /// <summary>
        /// With RF on, the dashboard's model button asks to turn RF off; the long press that does it
        /// closes the dialog, so back from the model list the dashboard shows none (it stayed open).
        /// </summary>
        [Fact]
        public void TheDashboardsRfOffDialogClosesWhenRfIsTurnedOff()
        {
            var output = _devices.IX20.Run("click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton", "back", "wait 1000",
                "click DashboardModelSelect", "longclick DialogButtonRight", "wait 500", "back", "wait 500", "screen");

            var screen = output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal));
            Assert.StartsWith("screen: AirWare.UI.Views.DashboardActivity", screen);
            Assert.DoesNotContain("DialogButtonRight", screen);
        }

        /// <summary>
        /// A picture picked from the gallery in the model's profile becomes the model's picture,
        /// kept in the app's image folder (nothing made that folder, so it was never saved and the
        /// model kept its old picture).
        /// </summary>
        [Theory]
        [InlineData("IX12")]
        [InlineData("IX20")]
        public void APicturePickedFromTheGalleryIsTheModelsPicture(string app)
        {
            var device = _devices[app];
            var picture = Path.Combine(device.Folder, "plane.png");
            File.WriteAllBytes(picture, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));

            device.Run("click DashboardModelSelect", "item ModelSelectGridView 0", "click ModelImageView", "pick " + picture, "click imageFromGallary", "wait 1000");

            var model = JObject.Parse(File.ReadAllText(Directory.GetFiles(device.Files("ISPM"), "*.json").Single()));
            Assert.Equal((string)model["Id"], (string)model["Image"]);
            Assert.True(File.Exists(device.Files("img", model["Id"] + ".jpg")));
        }

        /// <summary>
        /// Resetting the selected model's usage timer leaves the others' time: the airplane, used
        /// before, still shows the 02:03:04 its file holds (the reset showed 00:00:00 for every
        /// model whose file kept a start time).
        /// </summary>
        [Fact]
        public void ResettingOneModelsUsageTimerKeepsTheOthersTime()
        {
            var device = _twoModels.Copy();
            var file = Directory.GetFiles(device.Files("ISPM"), "*.json").Single(f => (string)JObject.Parse(File.ReadAllText(f))["Name"] == "Model");
            var model = JObject.Parse(File.ReadAllText(file));
            model["CurrentTime"] = model["HistoricalTimeInSeconds"] = 7384;
            File.WriteAllText(file, model.ToString());

            var output = device.Run("click DashboardModelSelect", "item ModelSelectGridView 1", "click HeaderBarMoreButton", "menu ModelProfileResetTimer",
                "click DialogButtonRight", "wait 500", "back", "wait 500", "item ModelSelectGridView 0", "screen");

            Assert.Equal("TotalModelTimeValue TextView \"02:03:04\"", Shown(output, "TotalModelTimeValue", "TotalModelTimeValue"));
        }

        /// <summary>
        /// A helicopter whose model asks for 16 monitored channels shows the 12 servos on the
        /// governor screen's servo monitor, and no X-Plus channel beside them (the first four
        /// X-Plus monitors showed too).
        /// </summary>
        [Fact]
        public void TheServoMonitorOfAGyroScreenShowsNoXPlusChannelBesideTheServos()
        {
            var device = _twoModels.Copy();
            var file = Directory.GetFiles(device.Files("ISPM"), "*.json").Single(f => File.ReadAllText(f).Contains(TwoModelDevice.Heli));
            var model = JObject.Parse(File.ReadAllText(file));
            model["MonitorChannelCount"] = "16";
            model["DBG_ServoModeCheckPerformed"] = true;
            File.WriteAllText(file, model.ToString());

            var output = device.Run("click DashboardModelSetupButton", "item GridView 6", "wait 500", "screen");

            Assert.Contains("screen: AirWare.UI.Views.GovernorActivity", output);
            Assert.Equal("Servo12 ChannelMonitorHorizontalCompactControl", Shown(output, "Servo12", "Servo12"));
            Assert.Equal("XPlus1 ChannelMonitorHorizontalCompactControl gone", Shown(output, "XPlus1", "XPlus1"));
        }

        /// <summary>
        /// A model file that cannot be read stops the start only when it is the selected model's:
        /// with another one broken the dashboard opens on the selected model, with the selected
        /// one's broken the model-load-failed dialog shows (any unreadable file brought that dialog,
        /// whose OK ends the app, so the model list was never reached).
        /// </summary>
        [Fact]
        public void AnUnreadableModelFileStopsTheStartOnlyWhenItIsTheSelectedModels()
        {
            var device = _twoModels.Copy();
            File.WriteAllText(device.Files("ISPM", "broken.json"), "{broken");
            var other = device.Run("screen");
            File.WriteAllText(Directory.GetFiles(device.Files("ISPM"), "*.json").Single(f => File.ReadAllText(f).Contains(TwoModelDevice.Heli)), "{broken");
            var selected = device.Run("screen");

            Assert.Equal("DashboardModelSelect TextView \"" + TwoModelDevice.Heli + "\"", Shown(other, "DashboardModelSelect", "DashboardModelSelect"));
            Assert.Contains("activity: start AirWare.UI.Views.Dialogs.ModelLoadFailedDialogActivity", selected);
        }

        /// <summary>
        /// The start sends the model's video transmitter settings to the CP, as a model switch
        /// does, so the VTX screen, which reads the CP, shows the band chosen after a restart (it
        /// showed the CP's first band).
        /// </summary>
        [Fact]
        public void TheVideoTransmitterBandChosenShowsAfterARestart()
        {
            var device = _devices.IX20;
            string[] open = { "click DashboardModelSetupButton", "item GridView 6" };
            device.Run(open.Concat(new[] { "clickin vtxBandAirWareSpinner/AirWareSpinnerText", "item SpinnerOptions 2", "click VtxSendButton", "back", "wait 500", "back", "wait 1000" }).ToArray());

            var output = device.Run(open.Append("screen").ToArray());

            Assert.Equal("AirWareSpinnerText TextView \"VTX_Band_Three\"", Shown(output, "vtxBandAirWareSpinner", "AirWareSpinnerText"));
        }

        /// <summary>
        /// On the IX20, a screen-off right after a screen-on keeps the transmitter hibernating: the
        /// screen-on still waiting for its one-second delay does not come (it left hibernation and
        /// turned RF on with the screen off).
        /// </summary>
        [Fact]
        public void AScreenOffRightAfterAScreenOnKeepsTheIX20Hibernating()
        {
            var output = _devices.IX20.Run("broadcast android.intent.action.SCREEN_OFF", "broadcast android.intent.action.SCREEN_ON",
                "broadcast android.intent.action.SCREEN_OFF", "wait 2000");

            Assert.Contains("==== Entering Hibernate", output);
            Assert.DoesNotContain("==== Leaving Hibernate", output);
        }

        /// <summary>
        /// On the IX12, the channel chosen for a sequencer's output A shows again when the sequencer
        /// is opened anew (the IX12 name table coded the sequencer outputs under other names than
        /// the screen gives them, so the servo lost the name and the output showed INH).
        /// </summary>
        [Fact]
        public void TheIX12SequencerOutputChannelChosenStays()
        {
            var output = _devices.IX12.Run("click DashboardModelSetupButton", "item GridView 5", "item SequencerListView 0",
                "click chanASpinner/AirWareSpinnerText", "item SpinnerOptions 1", "back", "wait 1000", "item SequencerListView 0", "screen");

            Assert.Equal("AirWareSpinnerText TextView \"AirWare_7193_10254\"", Shown(output, "chanASpinner", "AirWareSpinnerText"));
        }
    }
}
