using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AirWare.UI;
using AirWare.UI.Models;
using ModelLib.GenericModel;
using Newtonsoft.Json;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Faults of the model file's saves, the servo setup tabs, the menus' screens that need RF off
    /// and the receiver port screen, each tried as a user does.
    /// </summary>
    public class ModelStoreAndMenuFaultTests : IClassFixture<StartedDevices>
    {
        private readonly StartedDevices _devices;

        public ModelStoreAndMenuFaultTests(StartedDevices devices) { _devices = devices; }

        /// <summary>
        /// A save of the model from a CP event thread (forward programming) while the UI saves it
        /// leaves a file the next start reads (the two writes overlapped: the shorter one left the
        /// tail of the longer one after its closing brace, and every start showed that the model
        /// failed to load).
        /// </summary>
        [Fact]
        public void OverlappingSavesOfAModelLeaveAReadableFile()
        {
            string kept = Globals.CacheStoragePath, folder = Directory.CreateTempSubdirectory("airware-ISPM").FullName;
            Globals.CacheStoragePath = folder;
            try
            {
                var cache = new GetModelCache();
                var longer = new Model { Id = "m", ModelNoteText = new string('n', 4 << 20) };
                for (int round = 0; round < 5; round++)
                {
                    bool saved = false;
                    var events = Task.Run(() => { do cache.updateModelFile(new Model { Id = "m" }); while (!Volatile.Read(ref saved)); });
                    cache.updateModelFile(longer);
                    Volatile.Write(ref saved, true);
                    events.Wait();
                    Assert.Equal("m", JsonConvert.DeserializeObject<Model>(File.ReadAllText(Path.Combine(folder, "m.json"))).Id);
                }
            }
            finally
            {
                Globals.CacheStoragePath = kept;
            }
        }

        /// <summary>
        /// A row of the servo setup's Travel tab closed and opened again, and Sub-Trim tapped at
        /// once, opens Sub-Trim (the scroll to the opened row, posted after the Travel screen had
        /// gone, ended the app with a NullReferenceException).
        /// </summary>
        [Fact]
        public void SubTrimTappedRightAfterATravelRowOpensOpensSubTrim()
        {
            var output = _devices.IX12.Run("click DashboardModelSetupButton", "item GridView 0", "click TravelText",
                "click ChannelDualSliderOkButton", "click ChannelDualSliderHighValue", "click SubTrimText", "wait 500", "screen");

            Assert.Contains("screen: AirWare.UI.Views.NewChannelSubTrim", output);
        }

        /// <summary>
        /// With RF on, System Settings' Calibration asks to turn RF off first and opens on the long
        /// press that does it, as the model list of the first commit does (the menu opened the
        /// screen with RF on).
        /// </summary>
        [Fact]
        public void CalibrationFromSystemSettingsAsksToTurnRfOff()
        {
            var output = _devices.IX20.Run("click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton", "back", "wait 1000",
                "click DashboardSettingsButton", "item GridView 2", "longclick DialogButtonRight", "wait 300");

            var opened = output.Substring(output.IndexOf("activity: start AirWare.UI.Views.SettingsMenuActivity", StringComparison.Ordinal));
            Assert.InRange(opened.IndexOf("dialog: show AirWareDialog"), 0, opened.IndexOf("activity: start AirWare.UI.Views.CalibrateActivity"));
        }

        /// <summary>
        /// On the Port tab, port 1 given port 2's channel shows port 1's old channel on port 2 at
        /// once (port 2's spinner kept its old channel until the screen was opened again).
        /// </summary>
        [Fact]
        public void APortSwapShowsOnTheOtherPort()
        {
            var output = _devices.IX12.Run("click DashboardRadioSetupButton", "item GridView 9", "click PortAssignText", "screen",
                "clickin portSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "screen", "back", "wait 500", "back", "wait 1000");

            string[] ports(int screen) => output.Split("screen:")[screen].Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("AirWareSpinnerText")).ToArray();
            Assert.Equal(ports(1)[0], ports(2)[5]);
        }
    }
}
