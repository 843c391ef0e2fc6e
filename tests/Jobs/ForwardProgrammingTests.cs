using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Forward programming: the model adjust menu's editor of the receiver's own settings, page by
    /// page, over the link while RF is on (the receiver behind the CP stand-in, stubs/cp/rx.c).
    /// </summary>
    public class ForwardProgrammingTests
    {
        /// <summary>
        /// The root menu opens its sub-menu and comes back; a value set with the slider and a list
        /// entry picked show again when forward programming is opened anew, and no page request
        /// times out. Catches commands the screens send by number that the session takes under
        /// other names (the receiver never answers, or a page move is not tracked), and a line
        /// list whose adapter the editor cannot read.
        /// </summary>
        [Fact]
        public void SettingsChangedOnTheReceiversPagesShowAgain()
        {
            var device = new TestDevice("IX12") { Hardware = { ["SG3_TELEMETRY"] = "0100B004000000000000000000000000" } };
            var output = device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 15",
                "click RfOnButton", "wait 2000", "back", "wait 1500", "click DashboardModelSetupButton", "item GridView 5", "wait 1500",
                "item lineList 0", "wait 1000", "screen", "click BackButton", "wait 1000", "item lineList 1",
                "progress decimalSeekbar/internalSlider 75", "click okButton", "item lineList 2", "click button_plus", "click button_plus",
                "click okButton", "wait 500", "click BackButton", "item GridView 5", "wait 1500", "screen" }).ToArray());
            var screens = output.Split("screen: ").Skip(1).Select(s => s.Split('\n').Select(l => l.Trim()).ToArray()).ToArray();

            Assert.Contains("Title TextView \"FWDPGM_MSG_FWD_SYSTEM_SETUP\"", screens[0]);
            Assert.Contains("Title TextView \"FWDPGM_MSG_FWD_MENU\"", screens[1]);
            Assert.Equal(new[] { "75%", "FWDPGM_MSG_FWD_PD_Aux2" }, screens[1].Where(l => l.StartsWith("LineValue ")).Skip(1).Take(2).Select(l => l.Split('"')[1]));
            Assert.DoesNotContain("Nav request timed out", output);
        }

        /// <summary>
        /// A helicopter whose flight mode hold switch is Switch A, held at position 1: with the
        /// switch at 0 the editor asks for the hold first, and moving it to 1 connects (the hold
        /// was read from channel 6, so it connected at once whatever the switch showed).
        /// </summary>
        [Fact]
        public void HelicopterConnectsOnlyWithItsHoldSwitchOn()
        {
            var device = new TestDevice("IX12");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSelect", "click HeaderBarMoreButton",
                "menu AddANewModel", "click ModelProfileSelectDefaultModelButton", "item GridView 1", "click DialogButtonRight", "wait 6000" }).ToArray());
            var output = device.Run("click DashboardRadioSetupButton", "item GridView 8", "clickin SwitchCSelector/AirWareSpinnerText",
                "item SpinnerOptions 1", "wait 500", "clickin SwitchCSelector/SwitchValue1/ToggleButton", "wait 500", "back", "wait 700",
                "item GridView 15", "click RfOnButton", "wait 2000", "back", "wait 1500", "click DashboardModelSetupButton", "item GridView 9",
                "wait 1500", "screen", "switch SWITCH1 1", "wait 1500", "screen", "click BackButton", "wait 500");
            var screens = output.Split("screen: ").Skip(1).ToArray();

            Assert.Contains("StatusText TextView \"FwdPgm_ThrottleCutWarningEnter\"", screens[0]);
            Assert.Contains("StatusText TextView \"Fwd_LongReset\"", screens[1]);
        }
    }
}
