using System;
using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Jobs that need what the device gives beside the app's own screens: a screen started by its
    /// class name (as the activity manager starts any activity of the manifest), and the device's
    /// own behaviour that the stand-ins follow.
    /// </summary>
    public class RunnerTests
    {
        private readonly TestDevice _device = new TestDevice("IX20");

        private static string[] FirstStart(params string[] commands) => TestDevice.GiveOverlayPermission.Concat(commands).ToArray();

        /// <summary>
        /// The service screen, which nothing in the app opens, is started by name; its save writes the
        /// region and the RF module type that product information then shows (the runner could not
        /// start a screen by name).
        /// </summary>
        [Fact]
        public void ServiceScreenStartedByNameSavesWhatProductInformationShows()
        {
            var output = _device.Run(FirstStart("start AirWare.UI.Views.ServiceActivity",
                "click regionSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "click moduleSpinner/AirWareSpinnerText", "item SpinnerOptions 1",
                "click SaveButton", "click DashboardSettingsButton", "item GridView 1", "screen"));

            var screen = output.Substring(output.LastIndexOf("screen:"));
            Assert.Contains("Region TextView \"EU\"", screen);
            Assert.Contains("TI_Module\"", screen);
        }

        /// <summary>
        /// The brightness set in System Configuration, after the write-settings permission was given,
        /// is the slider's value after a restart, and the permission notice does not come again (the
        /// stand-in held system settings and grants for one run only).
        /// </summary>
        [Fact]
        public void BrightnessAndItsPermissionAreKeptAcrossAppStarts()
        {
            _device.Run(FirstStart("click DashboardSettingsButton", "item GridView 0", "progress screenBrightness 70", "click ProceedBtn", "progress screenBrightness 30"));

            var output = _device.Run("click DashboardSettingsButton", "item GridView 0", "screen", "progress screenBrightness 60");

            Assert.Contains("screenBrightness SeekBar 30/100", output);
            Assert.DoesNotContain("ScreenBrightnessNoticeActivity", output);
        }

        /// <summary>
        /// Registration from product information with a well-formed e-mail address passes the checks and
        /// tries the server, which is not reached here (the platform's e-mail pattern did not compile,
        /// and the check ended the app).
        /// </summary>
        [Fact]
        public void RegistrationWithAWellFormedAddressReachesTheServer()
        {
            var output = _device.Run(FirstStart("click DashboardSettingsButton", "item GridView 1", "click RegisterTransmitter", "click SignUp",
                "text user_name pilot", "text passWord secret", "text repeat_password secret", "text first_name Ann", "text last_name Lee",
                "text email ann_lee@example.org", "text phone 555", "text street Main", "text city Town", "text state CA", "text zipcode 12345",
                "text country_edt US", "click registerButton", "wait 1000"));

            Assert.Contains("toast: unable to Contact Server", output);
        }

        /// <summary>
        /// The debug exception dialog's right button throws on purpose: the exception reaches the app's
        /// unhandled-exception handler, which ends the app with its own exit code (the runner ran click
        /// handlers outside the looper's exception handling and aborted).
        /// </summary>
        [Fact]
        public void AnExceptionInAClickHandlerReachesTheAppsHandler()
        {
            var (exit, output) = _device.RunToTheEnd(FirstStart("start AirWare.UI.Views.Dialogs.DbgExceptionDialog MESSAGE_STRING=BOOM", "click DialogButtonRight"));

            Assert.Contains("Exception caught(", output);
            Assert.Equal(10, exit);
        }

        /// <summary>
        /// With RF on, the dashboard's RF-off dialog opens the model list on a long press and stays
        /// shown under it; a tap on the list opens the model's profile (the dialog below took the taps).
        /// </summary>
        [Fact]
        public void TheModelListOverTheDashboardsDialogTakesTheTaps()
        {
            var output = _device.Run(FirstStart("click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton", "back",
                "click DashboardModelSelect", "longclick DialogButtonRight", "item ModelSelectGridView 0"));

            Assert.Contains("activity: start AirWare.UI.Views.ModelProfileActivity", output);
        }

        /// <summary>
        /// The wired trainer switched ten times from instructor (programmable master) to student
        /// (normal slave) mode shows the student panel and never ends the app (the slave modes had
        /// other numbers than the trainer screen gives them, so it kept the instructor panel and its
        /// update threw InvalidCastException).
        /// </summary>
        [Fact]
        public void TheTrainerSwitchedTenTimesToStudentModeShowsTheStudentPanel()
        {
            string[] pick(int position) => new[] { "clickin trainerAirWareSpinner1/AirWareSpinnerText", $"item SpinnerOptions {position}", "wait 700" };
            var output = _device.Run(FirstStart("click DashboardRadioSetupButton", "item GridView 5", "item TrainerListView 0")
                .Concat(Enumerable.Repeat(pick(1).Concat(pick(5)), 10).SelectMany(p => p)).Append("screen").ToArray());

            Assert.Contains("StartButton Button", output.Substring(output.LastIndexOf("screen:")));
        }
    }
}
