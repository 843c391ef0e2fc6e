using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// The model management and app surface jobs that the apps' feature flags turn on: My List,
    /// categories of one's own, model backup and recovery, the older model files, dark mode and
    /// full screen. Each fails when its app's flag is off, as the job is then out of reach.
    /// </summary>
    public class ModelManagementFeatureTests : IClassFixture<TwoModelDevice>
    {
        private readonly TwoModelDevice _base;

        public ModelManagementFeatureTests(TwoModelDevice device) { _base = device; }

        private static JObject[] Models(TestDevice device) =>
            Directory.GetFiles(device.Files("ISPM"), "*.json").Select(f => JObject.Parse(File.ReadAllText(f))).ToArray();

        private static string Sdcard(TestDevice device, params string[] path) => Path.Combine(new[] { device.Folder, "sdcard" }.Concat(path).ToArray());

        /// <summary>The model list's import of the file put into the storage's Download folder (after "..", and the manual the app puts there).</summary>
        private static readonly string[] ImportFromDownload = { "click DashboardModelSelect", "click HeaderBarMoreButton", "menu ImportModel", "item filePickerList 3", "item filePickerList 2", "click filePickerOk", "wait 1500" };

        /// <summary>
        /// The My List switch of the active model's profile shows the dashboard's My List; the
        /// entries ticked in its configuration (the helicopter's dual rates and mixing) are listed and
        /// open their screens.
        /// </summary>
        [Fact]
        public void MyListShowsTheEntriesChosenAndOpensThem()
        {
            var output = _base.Copy().Run("click DashboardModelSelect", "item ModelSelectGridView 1", "check myListSwitch", "back", "back",
                "click DashboardMyListButton", "click ConfigureButton", "check GridView/1/checkbox", "check GridView/8/checkbox", "click SaveButton",
                "screen", "item recyclerView 1");

            Assert.Contains("CellTitle TextView \"Dual_Rates_and_Expo\"\n      - LinearLayout\n        CellTitle TextView \"Mixing\"", output);
            Assert.Contains("activity: start AirWare.UI.Views.MixingListView", output);
        }

        /// <summary>A sub-category added to the helicopters (the third category) is a tab of the helicopter tab.</summary>
        [Fact]
        public void ACategoryAddedInEditCategoriesShowsAsAModelListTab()
        {
            var output = _base.Copy().Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu EditCategories",
                "click CatInfoCtrl_2/imageButtonPlus", "text CatInfoCtrl_2/container/0/EditText Scale", "back", "tab ModelSelectTabLayout 2", "screen");

            Assert.Contains("SubCategoryTabLayout TabLayout [*Label_All, Scale]", output);
        }

        /// <summary>A category list stored with only its first two categories takes the same sub-category.</summary>
        [Fact]
        public void ACategoryAddedToAShortStoredCategoryListShowsAsAModelListTab()
        {
            var device = _base.Copy();
            var prefs = Path.Combine(device.Folder, "data", "shared_prefs", "IX20App_preferences.txt");
            const string key = "storage%3AModelLib.CategoryConfiguration=s:";
            File.WriteAllText(prefs, string.Join("\n", File.ReadAllText(prefs).Split('\n').Select(line =>
            {
                if (!line.StartsWith(key))
                    return line;
                var stored = JObject.Parse(System.Uri.UnescapeDataString(line.Substring(key.Length)));
                var configuration = JObject.Parse((string)stored["CATCFG"]);
                configuration["Categories"] = new JArray(configuration["Categories"].Take(2));
                stored["CATCFG"] = configuration.ToString(Newtonsoft.Json.Formatting.None);
                return key + System.Uri.EscapeDataString(stored.ToString(Newtonsoft.Json.Formatting.None));
            })));

            var output = device.Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu EditCategories",
                "click CatInfoCtrl_2/imageButtonPlus", "text CatInfoCtrl_2/container/0/EditText Scale", "back", "tab ModelSelectTabLayout 2", "screen");

            Assert.Contains("SubCategoryTabLayout TabLayout [*Label_All, Scale]", output);
        }

        /// <summary>
        /// Leaving the helicopter for the airplane backs the helicopter up when the dashboard comes
        /// back; the backup folder (the second entry of AirWareData) offers its file to the import.
        /// </summary>
        [Fact]
        public void ABackupFileAppearsAfterAModelChangeAndRecoveryOffersIt()
        {
            var device = _base.Copy();
            device.Run("click DashboardModelSelect", "item ModelSelectGridView 0", "click ModelProfileSelectModelButton", "wait 2000", "back", "back", "wait 1000");
            Assert.True(File.Exists(Sdcard(device, "AirWareData", "Backup", TwoModelDevice.Heli + ".ispm")));
            device.Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu ImportModel", "item filePickerList 1", "item filePickerList 1",
                "item filePickerList 1", "click filePickerOk", "wait 1500");

            Assert.Equal(2, Models(device).Count(m => (string)m["Name"] == TwoModelDevice.Heli));
        }

        /// <summary>On the IX12 the export offers the legacy file type (the second); its file is imported again.</summary>
        [Fact]
        public void ALegacyExportIsImportedAgain()
        {
            var device = new TestDevice("IX12");
            device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSelect", "click HeaderBarMoreButton", "menu ExportModel",
                "clickin fileExtentionModeSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "check ChKSeleceAll", "click DialogButtonCenter", "wait 1500",
                "click HeaderBarMoreButton", "menu ImportModel", "item filePickerList 3", "item filePickerList 1", "item filePickerList 1", "click filePickerOk", "wait 1500" }).ToArray());

            Assert.True(File.Exists(Sdcard(device, "Download", "AirWare", "Model.sollaza")));
            Assert.Equal(2, Models(device).Count(m => (string)m["Name"] == "Model"));
        }

        /// <summary>
        /// On the IX12 a model file of the first version (the first model's file, as version 1) is
        /// imported through the legacy loader and the version steps.
        /// </summary>
        [Fact]
        public void AFirstVersionModelFileIsImportedOnTheIX12()
        {
            var device = new TestDevice("IX12");
            device.Run(TestDevice.GiveOverlayPermission);
            var model = Models(device).Single();
            model["Version"] = 1;
            model["Name"] = "Old One";
            File.WriteAllText(Sdcard(device, "Download", "OldOne.ispm"), model.ToString());
            device.Run(ImportFromDownload);

            var imported = Models(device).Single(m => (string)m["Name"] == "Old One");
            Assert.Equal((string)model["RawCache"], (string)imported["RawCache"]);
        }

        /// <summary>An NSPM model file brings its image, note and flight mode names into a new model.</summary>
        [Fact]
        public void AnNspmModelFileIsImported()
        {
            var device = _base.Copy();
            var heli = Models(device).Single(m => (string)m["Name"] == TwoModelDevice.Heli);
            var nspm = new JObject { ["Version"] = 1, ["Type"] = 1, ["Name"] = "Nx Heli", ["RawCache"] = heli["RawCache"],
                ["Gui"] = new JObject { ["Comment"] = "Check CG", ["FMode_Names"] = new JObject { ["fmName"] = new JArray("Hover", "Idle Up") } } };
            File.WriteAllText(Sdcard(device, "Download", "NxHeli.NSPM"), nspm.ToString());
            device.Run(ImportFromDownload);

            var imported = Models(device).Single(m => (string)m["Name"] == "Nx Heli");
            Assert.Equal("Check CG", (string)imported["ModelNoteText"]);
            Assert.Equal("Idle Up", (string)imported["FlightModeDisplayName"]["1"]);
        }

        /// <summary>System Configuration offers dark mode, which stays on after a restart (the theme it gives is not in the runner's view tree).</summary>
        [Fact]
        public void DarkModeIsOfferedAndStaysOn()
        {
            var device = _base.Copy();
            device.Run("click DashboardSettingsButton", "item GridView 0", "check switchDarkMode", "back");
            var output = device.Run("click DashboardSettingsButton", "item GridView 0", "screen");

            Assert.Contains("switchDarkModeLayout LinearLayout\n      switchDarkMode Switch \"\" checked\n", output);
        }

        [Fact]
        public void FullScreenHidesTheDashboardsRowsAndShowsThemAgain()
        {
            var output = _base.Copy().Run("click FullScreenButton", "screen", "click FullScreenButton", "screen");

            var full = output.Substring(output.IndexOf("screen:"), output.LastIndexOf("screen:") - output.IndexOf("screen:"));
            Assert.Contains("TopRowLayout LinearLayout gone", full);
            Assert.Contains("BottomRowLayout LinearLayout gone", full);
            Assert.Contains("TopRowLayout LinearLayout\n", output.Substring(output.LastIndexOf("screen:")));
        }

        /// <summary>
        /// The sleep-mode trigger chosen in System Configuration (single click) is kept, and after a
        /// restart a single click of the power button opens sleep mode (with the IX20's flag off the
        /// trigger stayed a double click, and the single click put the screen to sleep).
        /// </summary>
        [Fact]
        public void TheChosenPowerButtonTriggerOpensSleepMode()
        {
            var device = _base.Copy();
            device.Run("click DashboardSettingsButton", "item GridView 0", "click sleepModeTriggerSpinner/AirWareSpinnerText", "item SpinnerOptions 1", "back", "back");
            var output = device.Run("wait 1000", "power click", "wait 1000");

            Assert.Contains("activity: start AirWare.UI.Views.RFStateActivity", output);
        }

        /// <summary>
        /// The IX12, whose flag is off, hides System Configuration's sleep-mode trigger row with its
        /// spinner (the spinner stood beside the hidden row, so a trigger was offered that its power
        /// button never follows).
        /// </summary>
        [Fact]
        public void TheIx12HidesThePowerButtonTrigger()
        {
            var output = new TestDevice("IX12").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardSettingsButton", "item GridView 0", "screen" }).ToArray());

            Assert.Contains("sleepModeTriggerLayout LinearLayout gone\n      sleepModeTriggerSpinner", output);
        }
    }
}
