using System.Linq;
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

        /// <summary>
        /// The IX12's helicopter trim setup offers no top trims, which the IX12 does not have
        /// (their two spinners stood beside their rows, unnamed, and a tap ended the app).
        /// </summary>
        [Fact]
        public void TheIX12HeliTrimSetupOffersNoTopTrims()
        {
            var device = new TestDevice("IX12");
            device.Run(TestDevice.GiveOverlayPermission.Concat(TwoModelDevice.AddModel).Concat(new[]
                { "click ModelProfileSelectDefaultModelButton", "item GridView 1", "click DialogButtonRight", "wait 6000" }).ToArray());

            var output = device.Run("click DashboardRadioSetupButton", "item GridView 7",
                "click leftTopTrimmerAirWareSpinner1/AirWareSpinnerText", "click rightTopTrimmerAirWareSpinner1/AirWareSpinnerText");

            Assert.Contains("host: leftTopTrimmerAirWareSpinner1/AirWareSpinnerText not clickable", output);
            Assert.Contains("host: rightTopTrimmerAirWareSpinner1/AirWareSpinnerText not clickable", output);
        }

        /// <summary>
        /// Views that the code shows only with their container are hidden with it: the IX12
        /// aileron-rudder mix's curve choice (the IX12 keeps one curve, and curve 3 ended the app),
        /// the profile's sub-category spinner for a category without any (a tap ended the app), a
        /// logical switch's name and inputs before one is chosen (a name typed went to logical
        /// switch 0), and the factory test rows' touch buttons (every row showed two).
        /// </summary>
        [Fact]
        public void ViewsOfHiddenContainersAreHiddenWithThem()
        {
            var ix12 = _devices.IX12.Run("click DashboardModelSetupButton", "item GridView 4", "item MixingListView 1",
                "click switchCurveControl/curveSpinner/AirWareSpinnerText", "back", "back", "back",
                "click DashboardModelSelect", "item ModelSelectGridView 0", "click subcategory/AirWareSpinnerText", "back", "back",
                "start IX12App.IX12FactoryTestActivity", "screen");
            var ix20 = _devices.IX20.Run("click DashboardRadioSetupButton", "item GridView 13", "click NameEditText/EditText");

            Assert.Contains("host: switchCurveControl/curveSpinner/AirWareSpinnerText not clickable", ix12);
            Assert.Contains("host: subcategory/AirWareSpinnerText not clickable", ix12);
            Assert.Matches(@"touchLayout LinearLayout gone\n +TouchValue0", ix12);
            Assert.Contains("host: NameEditText/EditText not clickable", ix20);
        }

        /// <summary>
        /// The IX12 offers no controls for hardware it lacks that stood beside the rows its screens
        /// hide: the calibration's touch sensitivity button (it showed and did nothing) and the
        /// reports of the horizontal trims G and H (their switches showed).
        /// </summary>
        [Fact]
        public void TheIX12OffersNoControlsForHardwareItLacks()
        {
            var output = _devices.IX12.Run("click DashboardSettingsButton", "item GridView 2", "click TouchConfigButton", "back", "back",
                "click DashboardRadioSetupButton", "item GridView 6", "item GridView 1", "click TrimReportEnableDisableSwitchSeven");

            Assert.Contains("host: TouchConfigButton not clickable", output);
            Assert.Contains("host: TrimReportEnableDisableSwitchSeven not clickable", output);
        }

        /// <summary>
        /// The servo setup's travel rows start closed, with "Both" hidden; a tap on Low opens that
        /// row only, High then unchecks Low, and OK closes the row and clears its radio (every row
        /// started open, and Low and High both stayed checked).
        /// </summary>
        [Fact]
        public void ServoTravelRowsOpenOnTheirRadioAndCloseOnOk()
        {
            string[] screens = _devices.IX12.Run("click DashboardModelSetupButton", "item GridView 0", "click TravelText", "screen",
                "click ChannelDualSliderLowValue", "click ChannelDualSliderHighValue", "screen", "click ChannelDualSliderOkButton", "screen",
                "back", "back").Split("screen:");

            Assert.DoesNotMatch(@"ManipulationLayout LinearLayout\n|Both RadioButton """, screens[1]);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(screens[2], @"ManipulationLayout LinearLayout\n"));
            Assert.Contains("ChannelDualSliderHighValue RadioButton \"100\" checked", screens[2]);
            Assert.DoesNotMatch(@"LowValue RadioButton ""[^""]*"" checked", screens[2]);
            Assert.DoesNotMatch(@"ManipulationLayout LinearLayout\n|RadioButton ""[^""]*"" checked", screens[3]);
        }

        /// <summary>
        /// The lap timer's switch picker, mode, time and max laps show only with the rows the
        /// telemetry choice and the mode show: none with No Telemetry (they showed and could be
        /// set), and with Manual in countdown the max laps but not the time.
        /// </summary>
        [Fact]
        public void TheLapTimerShowsOnlyTheRowsOfItsTelemetryAndMode()
        {
            var output = _devices.IX12.Run("start AirWare.UI.Views.ModelAdjustLapTimerActivity", "click ModeSpinner/AirWareSpinnerText",
                "click TelemetrySpinner/AirWareSpinnerText", "item SpinnerOptions 3", "wait 500", "click TimeMinSeekBar/OkButton", "click MaxLapEditText/EditText");

            Assert.Contains("host: ModeSpinner/AirWareSpinnerText not clickable", output);
            Assert.Contains("host: TimeMinSeekBar/OkButton not clickable", output);
            Assert.DoesNotContain("host: MaxLapEditText/EditText not clickable", output);
        }
    }
}
