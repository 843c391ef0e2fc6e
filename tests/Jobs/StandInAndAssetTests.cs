using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// The developer test screen's Generate, the factory test's switches and a model picture from
    /// the gallery, each through the app as a user runs it.
    /// </summary>
    public class StandInAndAssetTests
    {
        /// <summary>
        /// The developer test screen's Generate writes the four default models, each the image the
        /// app ships (the expanded JSON it reads was not in the app's assets, so it wrote nothing
        /// and still showed Generating Succeeded).
        /// </summary>
        [Theory]
        [InlineData("IX12", "007_IX12App")]
        [InlineData("IX20", "003_IX20App")]
        public void GenerateWritesTheDefaultModels(string app, string folder)
        {
            var device = new TestDevice(app);

            device.Run("start AirWare.UI.Views.TestActivity", "clickin TestFragmentPage/GenDefaultsBtn", "wait 5000");

            foreach (var type in new[] { "Acro", "Heli", "Sail", "Multi" })
                Assert.Equal(JObject.Parse(File.ReadAllText(Path.Combine(RepoFolder(), folder, "Assets", "def" + type + ".json")))["Data"],
                    JObject.Parse(File.ReadAllText(Path.Combine(device.Folder, "sdcard", "AirWareData", "def" + type + ".json")))["Data"]);
        }

        private static string RepoFolder([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "..", "..");
    }
}
