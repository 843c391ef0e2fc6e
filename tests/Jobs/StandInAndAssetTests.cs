using System.IO;
using System.Linq;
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
        [InlineData("IX12", "IX12App")]
        [InlineData("IX20", "IX20App")]
        public void GenerateWritesTheDefaultModels(string app, string folder)
        {
            var device = new TestDevice(app);

            device.Run("start AirWare.UI.Views.TestActivity", "clickin TestFragmentPage/GenDefaultsBtn", "wait 5000");

            foreach (var type in new[] { "Acro", "Heli", "Sail", "Multi" })
                Assert.Equal(JObject.Parse(File.ReadAllText(Path.Combine(RepoFolder(), folder, "Assets", "def" + type + ".json")))["Data"],
                    JObject.Parse(File.ReadAllText(Path.Combine(device.Folder, "sdcard", "AirWareData", "def" + type + ".json")))["Data"]);
        }

        /// <summary>
        /// The factory test of an untested transmitter shows switch A's two positions and switch
        /// B's three (the CP never told the switches' numbers of positions, so every position
        /// button stayed hidden and each switch counted as tested).
        /// </summary>
        [Theory]
        [InlineData("IX12", "switchTestControl0", "switchTestControl1")]
        [InlineData("IX20", "SwitchAControl", "SwitchBControl")]
        public void TheFactoryTestShowsEachSwitchsPositions(string app, string switchA, string switchB)
        {
            var device = new TestDevice(app);
            device.Hardware["SG3_UNTESTED"] = "1";

            var output = device.Run("wait 500", "screen");

            Assert.Equal("SwitchValue1 FactoryTestButton disabled", TestDevice.Shown(output, switchA, "SwitchValue1"));
            Assert.Equal("SwitchValue2 FactoryTestButton gone disabled", TestDevice.Shown(output, switchA, "SwitchValue2"));
            Assert.Equal("SwitchValue2 FactoryTestButton disabled", TestDevice.Shown(output, switchB, "SwitchValue2"));
        }

        /// <summary>
        /// A PNG picked from the gallery as the model's picture is kept as a JPEG of that picture,
        /// which the model's export carries (the bitmap's compression wrote nothing: the kept
        /// picture was an empty file and the exported ImageData empty).
        /// </summary>
        [Fact]
        public void APickedPictureIsKeptAndExported()
        {
            var device = new TestDevice("IX12");
            var picture = Path.Combine(device.Folder, "plane.png");
            using (var file = File.Create(picture))
                new StbImageWriteSharp.ImageWriter().WritePng(Enumerable.Repeat(new byte[] { 255, 0, 0 }, 12).SelectMany(p => p).ToArray(), 4, 3,
                    StbImageWriteSharp.ColorComponents.RedGreenBlue, file);

            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSelect", "item ModelSelectGridView 0", "click ModelImageView",
                "pick " + picture, "click imageFromGallary", "wait 1000", "back", "click HeaderBarMoreButton", "menu ExportModel", "check ChKSeleceAll",
                "click DialogButtonCenter", "wait 1000" }).ToArray());

            var exported = JObject.Parse(File.ReadAllText(Path.Combine(device.Folder, "sdcard", "Download", "AirWare", "Model.ispm")));
            var data = System.Convert.FromBase64String((string)exported["ImageData"]);
            var image = StbImageSharp.ImageResult.FromMemory(data);
            Assert.Equal((4, 3, true), (image.Width, image.Height, image.Data[0] > 240 && image.Data[1] < 15));
            Assert.Equal(File.ReadAllBytes(device.Files("img", exported["Image"] + ".jpg")), data);
        }

        /// <summary>
        /// A BNF model of the app's fleet (BNF_ISPMS.zip), added and selected, moves its trim 2 % a
        /// click, as a new model does (its image's trims held 0 clicks of no step, so a trim moved
        /// no bar).
        /// </summary>
        [Theory]
        [InlineData("IX12", "ID_TRIM_AILERON")]
        [InlineData("IX20", "TRIM2")]
        public void ABnfModelsTrimMovesItsBar(string app, string aileronTrim)
        {
            var output = new TestDevice(app).Run(TestDevice.GiveOverlayPermission.Concat(new[] { "wait 500", "click DashboardModelSelect", "click HeaderBarMoreButton",
                "menu AddANewModel", "click ModelProfileSelectBNFModelButton", "item BnfGridView 0", "wait 1000", "item ModelSelectGridView 1",
                "click ModelProfileSelectModelButton", "wait 6000", "back", "back", "trim " + aileronTrim + " 5", "screen" }).ToArray());

            Assert.Contains("DashboardModelSelect TextView \"BNF Airplane\"", output);
            Assert.Contains("BottomRightTrimLabel TextView \"-10\"", output);
        }

        private static string RepoFolder([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "..", "..");
    }
}
