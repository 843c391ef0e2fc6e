using System.Linq;
using System.Text.RegularExpressions;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Start, firmware and permissions (the start itself: AppStartTests).
    /// </summary>
    public class StartTests
    {
        private static string[] FirstStart(params string[] commands) => TestDevice.GiveOverlayPermission.Concat(commands).ToArray();

        /// <summary>
        /// A CP on an older firmware gets the one the app bundles before the dashboard opens.
        /// </summary>
        [Fact]
        public void ACpOnAnOlderFirmwareIsUpdatedFromTheBundleBeforeTheDashboard()
        {
            var device = new TestDevice("IX20") { Hardware = { ["SG3_FIRMWARE"] = "3.2.20" } };

            var output = device.Run("wait 8000", "click DialogButtonRight");

            int update = output.IndexOf("start AirWare.UI.Views.CpUpdateActivity");
            int success = output.IndexOf("start AirWare.UI.Views.Dialogs.UpdateSuccessDialogActivity");
            Assert.True(update >= 0 && success > update);
            Assert.True(output.IndexOf("start AirWare.UI.Views.DashboardActivity") > success);
        }

        /// <summary>
        /// The first start walks the user to the overlay permission; once given, it is not asked again.
        /// </summary>
        [Fact]
        public void TheOverlayPermissionIsAskedUntilItIsGiven()
        {
            var device = new TestDevice("IX20");

            var first = device.Run(FirstStart());
            var second = device.Run("screen");

            Assert.Contains("activity: external android.settings.action.MANAGE_OVERLAY_PERMISSION", first);
            Assert.DoesNotContain("OverlayPermissionsActivity", second);
            Assert.Contains("screen: AirWare.UI.Views.DashboardActivity", second);
        }

        /// <summary>
        /// The brightness slider first asks for the right to change settings, then sets the
        /// brightness, which the slider shows when the screen opens again.
        /// </summary>
        [Fact]
        public void TheBrightnessIsSetOnceTheUserLetsTheAppChangeSettings()
        {
            var device = new TestDevice("IX20");

            var output = device.Run(FirstStart("click DashboardSettingsButton", "item GridView 0", "progress screenBrightness 80",
                "click ProceedBtn", "progress screenBrightness 60", "back", "wait 700", "item GridView 0", "screen"));

            Assert.Single(Regex.Matches(output, "start AirWare.UI.Views.ScreenBrightnessNoticeActivity"));
            Assert.Contains("activity: external android.settings.action.MANAGE_WRITE_SETTINGS", output);
            Assert.Contains("screenBrightness SeekBar 60/100", output);
        }
    }
}
