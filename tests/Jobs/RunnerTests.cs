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
    }
}
