using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// A device of each app after its first start: the first model made, the overlay permission given.
    /// </summary>
    public class StartedDevices
    {
        public readonly TestDevice IX12 = new TestDevice("IX12"), IX20 = new TestDevice("IX20");

        public StartedDevices()
        {
            IX12.Run(TestDevice.GiveOverlayPermission);
            IX20.Run(TestDevice.GiveOverlayPermission);
        }

        public TestDevice this[string app] => app == "IX12" ? IX12 : IX20;
    }

    /// <summary>
    /// The jobs no screen starts: the comms service and the receivers Android calls, the usage
    /// time, the import of an older transmitter's model file.
    /// </summary>
    public class NonUiTests : IClassFixture<StartedDevices>
    {
        private readonly StartedDevices _devices;

        public NonUiTests(StartedDevices devices) { _devices = devices; }

        private static string RepoFolder([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "..", "..");

        private static int Count(string output, string line) => Regex.Matches(output, Regex.Escape(line)).Count;

        /// <summary>
        /// The comms service hibernates the link when the screen goes off with the radio off, and
        /// wakes it with the radio on when the screen comes back; with the radio on, the next
        /// screen off keeps the link awake.
        /// </summary>
        [Theory]
        [InlineData("IX12")]
        [InlineData("IX20")]
        public void ScreenOffWithTheRadioOffHibernatesAndScreenOnWakesWithTheRadio(string app)
        {
            var output = _devices[app].Run("broadcast android.intent.action.SCREEN_OFF", "broadcast android.intent.action.SCREEN_ON",
                "wait 1500", "broadcast android.intent.action.SCREEN_OFF", "wait 500");

            Assert.Equal(2, Count(output, app + ": Screen is going OFF"));
            Assert.Equal(1, Count(output, "==== Entering Hibernate"));
            Assert.True(output.IndexOf("==== Leaving Hibernate") > output.IndexOf("==== Entering Hibernate"));
        }

        [Fact]
        public void TheIX12CommsServiceStartsAgainWhenTheSystemDestroysIt()
        {
            var output = _devices.IX12.Run("stopservice IX12App.Service.IX12Service", "click DashboardModelSelect", "screen");

            Assert.Equal(2, Count(output, "IX12: OnCreate"));
            Assert.Contains("IX12: OnStartCommand()", output.Substring(output.IndexOf("IX12: OnDestroy()")));
            Assert.Contains("screen: AirWare.UI.Views.ModelSelectActivity", output);
        }

        [Theory]
        [InlineData("IX12")]
        [InlineData("IX20")]
        public void ShutdownGoesToTheChannelProcessorWhileTheServiceRuns(string app)
        {
            Assert.Contains("ShutdownRecv: Using Service comms", _devices[app].Run("broadcast android.intent.action.ACTION_SHUTDOWN"));
        }

        [Theory]
        [InlineData("IX12")]
        [InlineData("IX20")]
        public void BootStartsTheApp(string app)
        {
            var device = new TestDevice(app) { StartedBy = "android.intent.action.BOOT_COMPLETED" };

            var output = device.Run(TestDevice.GiveOverlayPermission.Append("screen").ToArray());

            Assert.Contains("activity: start AirWare.UI.Views.SplashActivity", output);
            Assert.Contains("screen: AirWare.UI.Views.DashboardActivity", output);
        }

        [Fact]
        public void UsageTimeCountsAndIsKeptAndEachScreenIsTracked()
        {
            var device = _devices.IX20;
            var prefs = Path.Combine(device.Folder, "data", "shared_prefs", "IX20App_preferences.txt");
            long UsageSeconds() => long.Parse(Regex.Match(Uri.UnescapeDataString(File.ReadAllText(prefs)), @"TotalSeconds\\"":(\d+)").Groups[1].Value);
            var before = UsageSeconds();

            var output = device.Run("wait 2500");

            Assert.True(UsageSeconds() >= before + 2);
            Assert.Contains("analytics: ActivityOpened ActivityName=DashboardActivity", output);
        }

        /// <summary>
        /// An IX12 heli in the legacy file format: the IX20 converts its image over its own heli
        /// template and keeps it as a heli model.
        /// </summary>
        [Fact]
        public void ALegacyIX12FileIsImportedAsAnIX20ModelOfItsType()
        {
            var device = _devices.IX20;
            var template = Path.Combine(RepoFolder(), "IX12App", "Assets", "defHeli.json");
            var image = Convert.FromBase64String((string)JObject.Parse(File.ReadAllText(template))["Data"]);
            var sdcard = Path.Combine(device.Folder, "sdcard");
            File.WriteAllText(Path.Combine(sdcard, "Download", "Heli 5.SOLLAZA"),
                "SG3 MODEL\r\n\r\nName=\"Heli 5\"\r\nCP=" + Convert.ToHexString(image) + "\r\nTrims=" + new string('0', 400) + "\r\n");
            // The picker lists a folder by name, after ".." (the way up); the import makes the card's
            // Android folder (the app's external files) before it opens the picker.
            Directory.CreateDirectory(Path.Combine(sdcard, "Android"));
            int Position(string folder, string name) => Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).Append("..").OrderBy(n => n).ToList().IndexOf(name);

            var output = device.Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu ImportModel",
                "item filePickerList " + Position(sdcard, "Download"), "item filePickerList " + Position(Path.Combine(sdcard, "Download"), "Heli 5.SOLLAZA"),
                "click filePickerOk", "wait 2000", "screen");

            Assert.Contains("CellTitle TextView \"Heli 5\"", output);
            var model = Directory.GetFiles(device.Files("ISPM"), "*.json").Select(f => JObject.Parse(File.ReadAllText(f))).Single(m => (string)m["Name"] == "Heli 5");
            Assert.Equal(ModelType.Helicopter, model["Type"].ToObject<ModelType>());
        }
    }
}
