/*
 * Drives the app's model list through command strings on TestDevice and checks both the text that
 * Run returns and the JSON model files left in the device folder. TwoModelDevice is an xUnit class
 * fixture, so it is built once for the test class and prepares a device holding two models. Each
 * test calls Copy to get its own device, so no test's commands change what another test sees.
 * Models, Model and Change read every *.json file in a device folder and pick a model by its Name
 * field, and Change edits a file before a test runs its commands. Steps joins single commands and
 * command arrays into one list for Run.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// An IX20 after its first start (the airplane "Model") and a helicopter added from the model
    /// list's default types, which is the selected model; each test works on a copy of it.
    /// </summary>
    public class TwoModelDevice
    {
        /// <summary>
        /// Tests find the helicopter by this exact Name value in the model files.
        /// </summary>
        public const string Heli = "AirWare_22566_29882";
        /// <summary>
        /// Opens the add-model choice from the dashboard. Callers append the type or source to
        /// pick, so this list is reused as it stands.
        /// </summary>
        public static readonly string[] AddModel = { "click DashboardModelSelect", "click HeaderBarMoreButton", "menu AddANewModel" };
        /// <summary>
        /// Copy reads this device's folder, so the fixture device itself must never run test
        /// commands.
        /// </summary>
        public readonly TestDevice Device = new TestDevice("IX20");

        public TwoModelDevice()
        {
            // The permission commands come first, then the add sequence. Grid item 1 of the
            // default types gives the second model, and the 2000 wait lets it be saved before any
            // copy is taken.
            Device.Run(TestDevice.GiveOverlayPermission.Concat(AddModel).Concat(new[]
            {
                "click ModelProfileSelectDefaultModelButton", "item GridView 1", "click DialogButtonRight", "wait 2000"
            }).ToArray());
        }

        /// <summary>
        /// Makes a new TestDevice for the same App and copies every file under Device.Folder into
        /// it at the same relative path. File.Copy is called without overwrite, so it throws if the
        /// new folder already holds one of those files.
        /// </summary>
        public TestDevice Copy()
        {
            var copy = new TestDevice(Device.App);
            foreach (var file in Directory.GetFiles(Device.Folder, "*", SearchOption.AllDirectories))
            {
                // For example, a file at Device.Folder/sdcard/a.json gives the relative path
                // sdcard/a.json, which becomes copy.Folder/sdcard/a.json.
                var target = Path.Combine(copy.Folder, Path.GetRelativePath(Device.Folder, file));
                // File.Copy does not create missing directories, so the target's directory is
                // created first. This does nothing if the directory already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return copy;
        }
    }

    /// <summary>
    /// Model management from the model list: select, add, templates, BNF models, the profile and
    /// its menu, sort, import and export.
    /// </summary>
    public class ModelManagementTests : IClassFixture<TwoModelDevice>
    {
        /// <summary>
        /// The xUnit fixture instance, shared by every test in the class. Tests only read from it
        /// through Copy.
        /// </summary>
        private readonly TwoModelDevice _base;

        public ModelManagementTests(TwoModelDevice device) { _base = device; }

        /// <summary>
        /// Parses each *.json file directly in device.Files(folder); subfolders are not searched. A
        /// file that is not valid JSON makes this throw, and the order of the result follows
        /// Directory.GetFiles, not SortOrder.
        /// </summary>
        private static JObject[] Models(TestDevice device, string folder = "ISPM") =>
            Directory.GetFiles(device.Files(folder), "*.json").Select(f => JObject.Parse(File.ReadAllText(f))).ToArray();

        /// <summary>
        /// Single throws when no model, or more than one, has the name, so tests that expect
        /// duplicate names filter Models themselves.
        /// </summary>
        private static JObject Model(TestDevice device, string name) => Models(device).Single(m => (string)m["Name"] == name);

        /// <summary>
        /// Finds the one file whose Name matches, applies the change to a parsed copy and writes
        /// the whole object back over that file. A missing or duplicate name throws before anything
        /// is written.
        /// </summary>
        private static void Change(TestDevice device, string name, System.Action<JObject> change)
        {
            var file = Directory.GetFiles(device.Files("ISPM"), "*.json").Single(f => (string)JObject.Parse(File.ReadAllText(f))["Name"] == name);
            var model = JObject.Parse(File.ReadAllText(file));
            change(model);
            File.WriteAllText(file, model.ToString());
        }

        /// <summary>The profile of the model at this place in the list (the airplane 0, the helicopter 1).</summary>
        private static string[] Profile(int position) => new[] { "click DashboardModelSelect", "item ModelSelectGridView " + position };

        /// <summary>
        /// Each argument must be a string[] or a string; any other type fails the cast. For
        /// example, Steps(Profile(0), "back") gives click DashboardModelSelect, item
        /// ModelSelectGridView 0, back.
        /// </summary>
        private static string[] Steps(params object[] steps) => steps.SelectMany(s => s as string[] ?? new[] { (string)s }).ToArray();

        [Fact]
        public void SelectingAModelLoadsItAndItStaysSelected()
        {
            var device = _base.Copy();
            // Position 0 opens the airplane's profile while the helicopter is still the selected
            // model.
            var output = device.Run(Steps(Profile(0), "click ModelProfileSelectModelButton", "wait 2000", "back", "back", "screen"));

            Assert.Contains("DashboardModelSelect TextView \"Model\"", output);
            // A second, separate Run of "screen" checks that the selection is still there after
            // the first command list has finished.
            Assert.Contains("DashboardModelSelect TextView \"Model\"", device.Run("screen"));
        }

        [Fact]
        public void QuickSwitchFromTheDashboardSelectsTheTappedModel()
        {
            // A long click on the dashboard's model field opens the list directly, so tapping item
            // 0 selects that model with no profile step.
            var output = _base.Copy().Run("longclick DashboardModelSelect", "item ModelSelectGridView 0", "wait 2000", "screen");

            Assert.Contains("DashboardModelSelect TextView \"Model\"", output);
        }

        /// <summary>The type grid is airplane, helicopter, sailplane, multirotor.</summary>
        [Fact]
        public void EachPictureOfTheTypeGridMakesAModelOfThatType()
        {
            var device = _base.Copy();
            // GridView item 3 is the multirotor in the type grid order given above.
            var output = device.Run(Steps(TwoModelDevice.AddModel, "click ModelProfileSelectDefaultModelButton", "item GridView 3", "click DialogButtonRight", "wait 2000", "screen"));

            Assert.Equal(0, (int)Model(device, "Model")["Category"]);
            Assert.Equal(1, (int)Model(device, TwoModelDevice.Heli)["Category"]);
            // The new model's name is not known ahead, so it is found as the third in list order.
            // This relies on the two fixture models having SortOrder 0 and 1.
            var multi = Models(device).Single(m => (int)m["SortOrder"] == 2);
            Assert.Equal(3, (int)multi["Category"]);
            // The new model's name must be the one shown as current, which proves it became the
            // active model.
            Assert.Contains("CurrentModelNameText TextView gone \"" + multi["Name"] + "\"", output);
        }

        [Fact]
        public void SavingAsTemplateKeepsTheActiveModel()
        {
            var device = _base.Copy();
            // The helicopter's profile is used, so the single template must carry the helicopter's
            // name and the same RawCache.
            device.Run(Steps(Profile(1), "click HeaderBarMoreButton", "menu ModelProfileSaveAsTemplate", "click DialogButtonRight"));

            // Single also checks that exactly one template file was written.
            var template = Models(device, "Templates").Single();
            Assert.Equal(TwoModelDevice.Heli, (string)template["Name"]);
            Assert.True((bool)template["IsTemplete"]);
            Assert.Equal((string)Model(device, TwoModelDevice.Heli)["RawCache"], (string)template["RawCache"]);
        }

        [Fact]
        public void ATemplateMakesANewModelAndCanBeDeleted()
        {
            var device = _base.Copy();
            // Saves a template, adds a model from template item 0, then reopens the template list.
            // The first CellDeleteIcon is left with back and the second is confirmed, so the list
            // ends empty.
            var output = device.Run(Steps(Profile(1), "click HeaderBarMoreButton", "menu ModelProfileSaveAsTemplate", "click DialogButtonRight", "back",
                "click HeaderBarMoreButton", "menu AddANewModel", "click ModelProfileSelectTemplateModelButton", "item templateList 0", "wait 2000",
                "click HeaderBarMoreButton", "menu AddANewModel", "click ModelProfileSelectTemplateModelButton", "click CellDeleteIcon", "back", "click CellDeleteIcon", "click DialogButtonRight", "wait 500", "screen"));

            // Two models match: the fixture's helicopter and the one made from the template, both
            // with category 1.
            Assert.Equal(2, Models(device).Count(m => (string)m["Name"] == TwoModelDevice.Heli && (int)m["Category"] == 1));
            Assert.Empty(Models(device, "Templates"));
            // The output must show the empty-list view after the last template is deleted.
            Assert.Contains("list_empty TextView \"\"", output);
        }

        /// <summary>The app's BNF fleet (assets BNFConfig.json and BNF_ISPMS.zip) is unpacked on the first start.</summary>
        [Theory]
        [InlineData("IX12")]
        [InlineData("IX20")]
        public void ABnfModelOfTheFleetIsAddedUnselected(string app)
        {
            // Only the fixture's app has a prepared device to copy. The other app starts from a
            // fresh TestDevice, which still needs the permission commands.
            var device = app == "IX20" ? _base.Copy() : new TestDevice(app);
            // new string[0] adds nothing to the command list, so the copied device skips the
            // permission commands it has already run.
            var output = device.Run(Steps(app == "IX20" ? new string[0] : TestDevice.GiveOverlayPermission, "wait 500", TwoModelDevice.AddModel, "click ModelProfileSelectBNFModelButton",
                "screen", "tab BnfTabLayout 1", "item BnfGridView 0", "wait 1000", "back", "screen"));

            // The first screen, taken before any tab change, must list the two BNF tabs.
            Assert.Contains("BnfTabLayout TabLayout [*Airplane, Helicopter]", output);
            // Model throws unless exactly one BNF Heli model exists, so this also checks that
            // exactly one was added.
            var bnf = Model(device, "BNF Heli");
            Assert.Equal(1, (int)bnf["Category"]);
            Assert.Equal("model_heli", (string)bnf["Image"]);
            // After returning from the BNF list, the dashboard must not show BNF Heli as the
            // current model.
            Assert.DoesNotContain("DashboardModelSelect TextView \"BNF Heli\"", output);
        }

        [Fact]
        public void TheProfileRenamesTheModelAndMovesItToTheCategoryTabPicked()
        {
            var device = _base.Copy();
            // The helicopter is renamed, option 0 of its category spinner is picked, and then the
            // model list's tab 1 is opened and shown.
            var output = device.Run(Steps(Profile(1), "text EditText Heli 450", "done EditText", "screen",
                "click AirWareSpinnerText", "item SpinnerOptions 0", "back", "tab ModelSelectTabLayout 1", "screen"));

            // The category shows under the name of its tab in the model list.
            Assert.Contains("AirWareSpinnerText TextView \"AirWare_3448_10074\"", output);
            // Only the text after the last "screen:" marker is kept, which is the second screen.
            // The asserts that follow then see only tab 1's list.
            var gliders = output.Substring(output.LastIndexOf("screen:"));
            Assert.Contains("CellTitle TextView \"Heli 450\"", gliders);
            Assert.DoesNotContain("CellTitle TextView \"Model\"", gliders);
            // The category picked as option 0 is saved as Category 2.
            Assert.Equal(2, (int)Model(device, "Heli 450")["Category"]);
        }

        [Fact]
        public void APictureOfTheTypeGoesIntoTheModel()
        {
            var device = _base.Copy();
            // Item 2 of the picture grid is chosen for the airplane, and the two backs leave the
            // profile so the choice is saved.
            device.Run(Steps(Profile(0), "click ModelImageView", "item GridView 2", "back", "back"));

            Assert.Equal("AeroScout", (string)Model(device, "Model")["Image"]);
        }

        /// <summary>The profile of a model that is not the active one offers only what acts on that model.</summary>
        [Fact]
        public void TheNoteOfTheActiveModelIsSaved()
        {
            var device = _base.Copy();
            // The more menu of the non-active airplane (position 0) is opened and closed first, so
            // its popup appears in the output. The note is then added from the active helicopter's
            // profile.
            var output = device.Run(Steps(Profile(0), "click HeaderBarMoreButton", "back", "wait 700",
                "item ModelSelectGridView 1", "click HeaderBarMoreButton", "menu ModelProfileModelNote", "text EditText Check CG", "click ActivityButtonRight", "back", "back"));

            // The trailing newline ends the match, so the popup must hold exactly these three
            // entries and no others.
            Assert.Contains("popup: ModelProfileEdit, ModelProfileDuplicate, ModelProfileDelete\n", output);
            Assert.Equal("Check CG", (string)Model(device, TwoModelDevice.Heli)["ModelNoteText"]);
        }

        [Fact]
        public void DuplicateCopiesTheModelUnderANewId()
        {
            var device = _base.Copy();
            // The copy is made from the airplane, so the new model's name is the source name with
            // " Copy" added.
            device.Run(Steps(Profile(0), "click HeaderBarMoreButton", "menu ModelProfileDuplicate", "click DialogButtonRight", "wait 500"));

            var source = Model(device, "Model");
            var copy = Model(device, "Model Copy");
            Assert.NotEqual((string)source["Id"], (string)copy["Id"]);
            // The duplicate must get a new Id but the same RawCache as its source.
            Assert.Equal((string)source["RawCache"], (string)copy["RawCache"]);
        }

        [Fact]
        public void ResetGivesTheActiveModelItsTypesDefaults()
        {
            var device = _base.Copy();
            // The helicopter's name and note are changed before the reset, so the reset must undo
            // both.
            Change(device, TwoModelDevice.Heli, m => { m["Name"] = "Heli 450"; m["ModelNoteText"] = "Check CG"; });
            device.Run(Steps(Profile(1), "click HeaderBarMoreButton", "menu ModelProfileReset", "click DialogButtonRight", "wait 2000", "back", "back"));

            // Looking the model up by the original Heli name only works if the reset restored the
            // name.
            var heli = Model(device, TwoModelDevice.Heli);
            Assert.Equal(1, (int)heli["Category"]);
            // After the reset the note holds a single space, not an empty string.
            Assert.Equal(" ", (string)heli["ModelNoteText"]);
        }

        [Fact]
        public void DeletingTheActiveModelSelectsTheFirstAndTheLastOneCannotGo()
        {
            var device = _base.Copy();
            // Deletes the active helicopter, selects the airplane and tries to delete it too. That
            // second delete must open the activity that refuses to remove the only model.
            var output = device.Run(Steps(Profile(1), "click HeaderBarMoreButton", "menu ModelProfileDelete", "click DialogButtonRight", "wait 2000",
                "item ModelSelectGridView 0", "click HeaderBarMoreButton", "menu ModelProfileDelete", "back", "back", "back", "screen"));

            // Single fails unless exactly one model file is left.
            Assert.Equal("Model", (string)Models(device).Single()["Name"]);
            Assert.Contains("activity: start AirWare.UI.Views.Dialogs.DeleteOnlyModelActivity", output);
            Assert.Contains("DashboardModelSelect TextView \"Model\"", output);
        }

        [Fact]
        public void ResetTimerStartsTheUsageTimeAgain()
        {
            var device = _base.Copy();
            // 3600 is the stored usage time, which the first screen shows as 01:00:0 followed by
            // the seconds digit.
            Change(device, TwoModelDevice.Heli, m => m["CurrentTime"] = 3600);
            var output = device.Run(Steps(Profile(1), "screen", "click HeaderBarMoreButton", "menu ModelProfileResetTimer", "click DialogButtonRight", "wait 1200", "screen"));

            // Only a prefix is matched because the seconds may move on before the screen is read.
            Assert.Contains("TotalModelTimeValue TextView \"01:00:0", output);
            // The range 0 to 2 seconds allows for time passing during the 1200 wait before the
            // last screen.
            Assert.Matches("TotalModelTimeValue TextView \"00:00:0[0-2]\"", output);
        }

        [Fact]
        public void AudioEventsOfAnotherModelAreCopiedIntoTheActiveOne()
        {
            var device = _base.Copy();
            // Sets a flag on the airplane only, so finding it later on the helicopter proves the
            // copy took place.
            Change(device, "Model", m => m["AudioEvent"]["PreflightCheckLists"]["Modulation"] = true);
            // The first confirmation is closed with the back key; the screen's buttons still work.
            device.Run(Steps(Profile(1), "click HeaderBarMoreButton", "menu ModelImportAudio", "item ModelSelectGridView 0", "click DialogButtonRight", "back",
                "click DialogButtonRight", "click DialogButtonVisit", "back", "back"));

            Assert.True((bool)Model(device, TwoModelDevice.Heli)["AudioEvent"]["PreflightCheckLists"]["Modulation"]);
        }

        [Fact]
        public void SortMovesTheTappedModelUpAndKeepsTheOrder()
        {
            var device = _base.Copy();
            // Sort mode moves list item 1, the helicopter, up by one place, and the header's back
            // button leaves sort mode.
            var output = device.Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu SortModelList", "item ModelSelectGridView 1", "click MoveUpButton", "click HeaderBarBackButton", "screen");

            // Both sort orders are checked, so the helicopter takes place 0 and the airplane moves
            // down to 1.
            Assert.Equal(0, (int)Model(device, TwoModelDevice.Heli)["SortOrder"]);
            Assert.Equal(1, (int)Model(device, "Model")["SortOrder"]);
            // LastIndexOf compares positions in the final screen, where the helicopter's title
            // must come before the airplane's.
            Assert.True(output.LastIndexOf("\"" + TwoModelDevice.Heli + "\"") < output.LastIndexOf("CellTitle TextView \"Model\""));
        }

        [Fact]
        public void ExportWritesEachModelToAFile()
        {
            var device = _base.Copy();
            // Selects every model in the export dialog, then confirms with the centre button.
            device.Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu ExportModel", "check ChKSeleceAll", "click DialogButtonCenter", "wait 1000");

            // Each export file is named after its model's Name with the .ispm extension, under
            // sdcard/Download/AirWare.
            var file = JObject.Parse(File.ReadAllText(Path.Combine(device.Folder, "sdcard", "Download", "AirWare", "Model.ispm")));
            Assert.Equal((string)Model(device, "Model")["RawCache"], (string)file["RawCache"]);
            Assert.True(File.Exists(Path.Combine(device.Folder, "sdcard", "Download", "AirWare", TwoModelDevice.Heli + ".ispm")));
        }

        /// <summary>The picker lists by name: Download is the fourth entry of the storage, Model.ispm the third of its AirWare folder.</summary>
        [Fact]
        public void AnExportedModelFileIsImportedAsANewModel()
        {
            var device = _base.Copy();
            // Exports first so that Model.ispm exists, then picks it through the file picker by
            // the list positions given above.
            device.Run("click DashboardModelSelect", "click HeaderBarMoreButton", "menu ExportModel", "check ChKSeleceAll", "click DialogButtonCenter", "wait 1000",
                "click HeaderBarMoreButton", "menu ImportModel", "item filePickerList 3", "item filePickerList 1", "item filePickerList 2", "click filePickerOk", "wait 1500");

            // The original and the imported model share the name, so both are taken with Where and
            // must have equal RawCache.
            var models = Models(device).Where(m => (string)m["Name"] == "Model").ToArray();
            Assert.Equal(2, models.Length);
            Assert.Equal((string)models[0]["RawCache"], (string)models[1]["RawCache"]);
        }
    }
}
