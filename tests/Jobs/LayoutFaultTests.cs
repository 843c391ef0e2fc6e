using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Faults of the screens' layouts, seen on a started device: views that the screen's code
    /// hides, or looks up only in a row, showed on the screen.
    /// </summary>
    public class LayoutFaultTests : IClassFixture<StartedDevices>
    {
        private readonly StartedDevices _devices;

        public LayoutFaultTests(StartedDevices devices) { _devices = devices; }

        /// <summary>
        /// The IX12's trim setup shows no top trims, which it does not have (their two rows showed,
        /// unnamed, and could be set).
        /// </summary>
        [Fact]
        public void TheIX12TrimSetupShowsNoTopTrims()
        {
            var output = _devices.IX12.Run("click DashboardRadioSetupButton", "item GridView 7", "screen");

            Assert.EndsWith(" gone", TestDevice.Shown(output, "leftTopControl"));
            Assert.EndsWith(" gone", TestDevice.Shown(output, "rightTopControl"));
        }

        /// <summary>
        /// On the IX20, the logical switch output table is hidden until a logical switch is chosen,
        /// so no cell can be tapped (a tap ended the app), and the compliance screen's antenna and
        /// protocol spinners are hidden with their rows (they showed and opened their pickers).
        /// </summary>
        [Fact]
        public void ViewsOfHiddenRowsCannotBeTapped()
        {
            var device = _devices.IX20;

            Assert.Contains("host: POS_1_2 not clickable", device.Run("click DashboardRadioSetupButton", "item GridView 13", "click POS_1_2", "back", "back"));
            Assert.DoesNotContain("SpinnerActivity", device.Run("start IX20App.IX20ComplianceActivity",
                "click antennaSpinner/AirWareSpinnerText", "click protocolSpinner/AirWareSpinnerText"));
        }

        /// <summary>
        /// The preflight checklist with no items shows no item's switch, delete button or label
        /// (a switch and a delete button that did nothing showed beside the list).
        /// </summary>
        [Fact]
        public void AnEmptyPreflightChecklistShowsNoItemControls()
        {
            var output = _devices.IX20.Run("click DashboardRadioSetupButton", "item GridView 6", "item GridView 11", "screen");

            Assert.DoesNotContain("SwitchPre", output.Substring(output.LastIndexOf("screen:")));
        }

        /// <summary>
        /// With RF on, a model setup screen that needs RF off asks for it in a dialog that has a
        /// title, a message and named buttons, and holds none of the test screen's views (its four
        /// views were blank, and the test screen's buttons, progress bar, label and number field
        /// showed below them).
        /// </summary>
        [Fact]
        public void TheRfOffDialogHasTextAndNoTestScreenViews()
        {
            var output = _devices.IX20.Run("click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton", "wait 1000",
                "item GridView 0", "screen", "longclick DialogButtonRight", "wait 500", "back", "wait 500", "back", "wait 500");

            var dialog = output.Split("screen:")[1];
            Assert.Contains("DialogTitle TextView \"RF_Off\"", dialog);
            Assert.Contains("DialogMessage TextView \"PRESS_AND_HOLD\"", dialog);
            Assert.Contains("DialogButtonLeft Button \"Untranslated_7\"", dialog);
            Assert.Contains("DialogButtonRight Button \"RF_Off\"", dialog);
            Assert.DoesNotContain("GenDefaultsBtn", dialog);
        }
    }
}
