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
    }
}
