using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Apps
{
    public class AppStartTests
    {
        [Theory]
        [InlineData("IX12")]
        [InlineData("IX20")]
        public void TheDashboardShowsTheSelectedModelTheStorageHolds(string app)
        {
            var device = new TestDevice(app);
            // The first start makes the first model.
            device.Run(TestDevice.GiveOverlayPermission);
            var file = Directory.GetFiles(device.Files("ISPM"), "*.json").Single();
            var model = JObject.Parse(File.ReadAllText(file));
            model["Name"] = "Cub 3";
            File.WriteAllText(file, model.ToString());

            var output = device.Run("screen");

            Assert.Contains("screen: AirWare.UI.Views.DashboardActivity", output);
            Assert.Contains("DashboardModelSelect TextView \"Cub 3\"", output);
        }

        /// <summary>
        /// A servo reversed on the model adjust menu's first screen is still reversed after the app
        /// starts again (the menu keeps the model the CP runs in its file when the user leaves it).
        /// </summary>
        [Fact]
        public void AModelSettingSurvivesARestart()
        {
            var device = new TestDevice("IX20");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSetupButton", "item GridView 0",
                "click RightChannelReverseSwitch", "back", "wait 1000", "back" }).ToArray());

            var output = device.Run("click DashboardModelSetupButton", "item GridView 0", "screen");

            Assert.Contains("RightChannelReverseSwitch Switch \"\" checked", output);
        }
    }
}
