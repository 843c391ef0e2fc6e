/*
 * Drives a simulated device through scripts of text steps and checks the text it prints back,
 * along with its file folders. Run always starts with the overlay-permission steps and opens the
 * dashboard settings list at a given grid entry. Where a screen is reopened, a test checks only
 * the last "screen:" dump, so an earlier dump can't satisfy the check.
 */
using System.IO;
using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// The system settings jobs from the dashboard's settings list on a new IX20.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own device
        /// starting fresh. The volume-control test runs a second script on this same device.
        /// </summary>
        private readonly TestDevice _device = new TestDevice("IX20");

        /// <summary>Starts a new device (first start) and opens the settings entry at this place of the list.</summary>
        private string Run(int entry, params string[] steps) =>
            _device.Run(TestDevice.GiveOverlayPermission
                .Concat(new[] { "click DashboardSettingsButton", "item GridView " + entry })
                .Concat(steps).ToArray());

        [Fact]
        public void SystemConfigurationShowsWhatWasSetWhenOpenedAgain()
        {
            var output = Run(0, "text userName/EditText PILOT", "click stickModeSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "check switchStartupTone off", "back", "wait 1000", "item GridView 0", "screen");

            // Cuts the output at the last "screen:", so only the dump taken after reopening is
            // checked and the values typed before leaving can't match.
            var screen = output.Substring(output.LastIndexOf("screen:"));
            Assert.Contains("EditText EditText \"PILOT\"", screen);
            Assert.Contains("AirWareSpinnerText TextView \"Two\"", screen);
            Assert.Contains("switchStartupTone Switch \"\" unchecked", screen);
            // The steps never touch this second spinner, so this checks that it keeps its own
            // value.
            Assert.Contains("AirWareSpinnerText TextView \"RVA_Alert_Voice\"", screen);
        }

        [Fact]
        public void ResetAllDeletesTheModelsAndEndsTheApp()
        {
            // The long click on the dialog's right button confirms the reset. The wait gives the
            // app time to delete its files and end its process.
            var output = Run(0, "click resetAll", "longclick DialogButtonRight", "wait 1000");

            Assert.Contains("kill process", output);
            // Directory.GetFiles throws when a folder is missing, so these checks also need both
            // folders to still exist.
            Assert.Empty(Directory.GetFiles(_device.Files("ISPM")));
            Assert.Empty(Directory.GetFiles(_device.Files("BNF")));
        }

        [Fact]
        public void ProductInformationAndRegistrationWithoutServerLeavesTheRadioUnregistered()
        {
            // The first dump lets the firmware check match before any registration. The button
            // check uses only the final dump.
            var output = Run(1, "screen", "click RegisterTransmitter", "text userId pilot@example.org", "text passWord secret",
                "click Login", "back", "screen");

            Assert.Contains("FirmwareVersion TextView \"3.2.26\"", output);
            Assert.Contains("toast: Toast_ServerDisconnected", output);
            // The trailing line break means nothing may follow the empty text on that line.
            Assert.Contains("RegisterTransmitter Button \"\"\n", output.Substring(output.LastIndexOf("screen:")));
        }

        [Fact]
        public void CalibrationIsSavedAndClosed()
        {
            var output = Run(2, "click SaveButton", "screen");

            Assert.Contains("screen: AirWare.UI.Views.SettingsMenuActivity", output);
        }

        [Fact]
        public void VolumeControlIsKeptForTheNextStart()
        {
            Run(3, "click analogIdSelector/AirWareSpinnerText", "item SpinnerOptions 4", "check invertSwitch");

            // Runs on the same device without the permission steps, so the reopened screen shows
            // what the device kept from the first script.
            var output = _device.Run("click DashboardSettingsButton", "item GridView 3", "screen");
            Assert.Contains("AirWareSpinnerText TextView \"Left Knob\"", output);
            Assert.Contains("invertSwitch Switch \"\" checked", output);
        }

        [Fact]
        public void ManualOpensInThePdfViewer()
        {
            var output = Run(4);

            Assert.Contains("activity: external android.intent.action.VIEW", output);
            Assert.Contains("manual_en.pdf", output);
        }

        [Fact]
        public void ELabelOpens()
        {
            var output = Run(5, "screen");

            Assert.Contains("screen: AirWare.UI.Views.ELableRegulatoryActivity", output);
        }

        [Fact]
        public void AnAppWithoutELabelDoesNotListIt()
        {
            // A device of another kind is built here. It gets only the permission steps and a dump
            // of the settings list.
            var output = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Append("click DashboardSettingsButton").Append("screen").ToArray());

            // Shows that the list was drawn, so the absence check below can't pass on an empty
            // screen.
            Assert.Contains("CellTitle TextView \"AirWare_82797_103813\"", output);
            Assert.DoesNotContain("ELabel_Regulatory", output);
        }
    }
}
