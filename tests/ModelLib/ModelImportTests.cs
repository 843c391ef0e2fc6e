/*
 * Tests the conversion of stored model files. The first test serializes a Model to JSON with
 * values on the old scale, runs it through the five ISPM importers in order, and checks each
 * converted field. The second writes a model and its picture with ModelUtils.ToISPM and marks the
 * file as an older version. It then reads the file back both as a description and as a full
 * import. The device-id map and channel-processor builder are static state and must be set before
 * any conversion.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using IX12Implementation;
using IX12Implementation.Model;
using IXInterface.Constants;
using IXInterface.SupportStructs;
using ModelLib;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;
using Xunit;

namespace Tests.ModelLib
{
    public class ModelImportTests
    {
        /// <summary>
        /// A model file as the first version wrote it: the model as JSON, warnings and timer on the
        /// old half-size analog scale, device ids in the transmitter's own numbers.
        /// </summary>
        private static string FirstVersionFile(byte[] image)
        {
            var model = new Model
            {
                Name = "Cub",
                Type = ModelType.Airplane,
                WarningCache = new STRU_WARNINGS(),
                AudioEvent = new AudioEvents(false),
                TelemetrySetting = new TelemetrySettings { UnitKey = 2, PriorityMonitorEnable = true },
                timerFirstViewModel = new TimerViewModel { StartThreshold = 100 },
                timerSecondViewModel = new TimerViewModel(),
                telemetryConfiguration = new TelemetryConfiguration(),
                RawCache = image
            };
            // The condition id is written in the transmitter's numbering. After import it is
            // expected to come back as DEVID.DEV_IX15_PTYPE through the map the test sets.
            model.WarningCache.sticks.Items[0].conditionID = (DEVID)0x54;
            model.WarningCache.sticks.Items[0].setpoint = 500;
            return JsonConvert.SerializeObject(model);
        }

        /// <summary>
        /// The IX12 app's acro template (IX12App/Assets/defAcro.json).
        /// </summary>
        private static byte[] AcroImage([CallerFilePath] string here = "")
        {
            // CallerFilePath fills here with this source file's path at compile time. The template
            // is therefore found two folders above the test's folder, whatever the working
            // directory is.
            var path = Path.Combine(Path.GetDirectoryName(here), "..", "..", "IX12App", "Assets", "defAcro.json");
            // The template is a JSON object whose "Data" string holds the model image in base64.
            return Convert.FromBase64String((string)JObject.Parse(File.ReadAllText(path))["Data"]);
        }

        [Fact]
        public void FirstVersionFileComesThroughTheImporterChain()
        {
            DevIdMapper.SetMap(new DevIdMap());
            ChanProcFactory.SetBuilder(new IX12ChanProcBuilder());
            var image = AcroImage();

            // The steps the model import takes for a first-version file.
            var model = JsonConvert.DeserializeObject<Model>(FirstVersionFile(image));
            IspmV1Importer.UpdateModel(model);
            IspmV2Importer.UpdateModel(model);
            IspmV3Importer.UpdateModel(model);
            IspmV4Importer.UpdateModel(model);
            IspmV5Importer.UpdateModel(model);

            Assert.Equal("IX12", model.Generator);
            Assert.Equal(ModelType.Airplane, model.Category);
            Assert.Equal(DEVID.DEV_IX15_PTYPE, model.WarningCache.sticks.Items[0].conditionID);
            // Old half-size values are doubled: the setpoint 500 becomes 1000, and below, the
            // timer threshold 100 becomes 200.
            Assert.Equal(1000, model.WarningCache.sticks.Items[0].setpoint);
            Assert.Equal(200, model.timerFirstViewModel.StartThreshold);
            Assert.Equal(TimerViewModel.Display.Always, model.timerSecondViewModel.DisplayType);
            Assert.False(model.TelemetrySetting.PriorityMonitorEnable);
            Assert.NotNull(model.AudioEvent.TrimReportList);
            // The raw image must pass through every importer unchanged, byte for byte.
            Assert.Equal(image, model.RawCache);
        }

        [Fact]
        public void ModelFileCarriesTheModelAndItsPictureAndUpgradesAnOlderVersion()
        {
            var model = new Model { Name = "Cub/2", Type = ModelType.Airplane, SubCategory = 4, telemetryConfiguration = new TelemetryConfiguration() };
            var json = JObject.Parse(ModelUtils.ToISPM(model, new ModelUtils.ImgFileContents { Data = new byte[] { 1, 2, 3 } }, "IX20"));
            // Overwrites the version that ToISPM wrote, so the reader treats the file as version 6
            // and upgrades it.
            json["Version"] = 6;
            var file = json.ToString();

            var desc = ModelUtils.GetDescFromISPM(file);
            var imported = new Model();
            var image = new ModelUtils.ImgFileContents();
            // image is passed by ref so FromISPM can hand back the picture stored in the file.
            ModelUtils.FromISPM(imported, ref image, file);

            Assert.Equal(6, desc.Version);
            Assert.Equal("Cub/2", desc.Name);
            // An imported model is expected to get a new Id rather than the one saved in the file.
            Assert.NotEqual(model.Id, imported.Id);
            Assert.Equal("IX20", imported.Generator);
            Assert.Equal(new byte[] { 1, 2, 3 }, image.Data);
            // The sub-category 4 written out is expected to read back as -1 after the upgrade from
            // version 6.
            Assert.Equal(-1, imported.SubCategory);
            // The slash in "Cub/2" is expected to become an underscore in the export file name.
            Assert.Equal("Cub_2", imported.GetCleanExportFilename());
        }
    }
}
