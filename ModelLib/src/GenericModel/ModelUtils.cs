using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXInterface.Constants;
using IXInterface.Model;
using IXInterface.SupportStructs;
using ModelLib.Audio_Events;
using ModelLib.Common;
using ModelLib.NSPM;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared.DataStructures;
using Shared.StorageModels.Telemetry.Configuration;

namespace ModelLib.GenericModel
{
    /// <summary>
    /// Helpers that move a model between its stored form, its model file and the current model
    /// cache, and bring a model saved by an older version up to date.
    /// </summary>
    public static class ModelUtils
    {
        private const string ImageKey = "ImageData";

        /// <summary>
        /// Values read from a file replace the target's own objects and lists instead of being
        /// merged into them.
        /// </summary>
        private static readonly JsonSerializerSettings ReplaceSettings =
            new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        /// <summary>
        /// A model's picture as carried in its model file.
        /// </summary>
        public class ImgFileContents
        {
            public byte[] Data;
        }

        /// <summary>
        /// The model file (from version 2 on): the stored model as JSON, with the generator that
        /// wrote it and, when there is one, the picture in base64 under "ImageData".
        /// </summary>
        public static string ToISPM(Model model, ImgFileContents image, string generator)
        {
            var json = JObject.FromObject(model);
            json[nameof(Model.Generator)] = generator;
            if (image?.Data != null)
            {
                json[ImageKey] = System.Convert.ToBase64String(image.Data);
            }
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// Version, type, name and id of a model file.
        /// </summary>
        public static ModelDesc GetDescFromISPM(string contents)
        {
            return JsonConvert.DeserializeObject<ModelDesc>(contents);
        }

        /// <summary>
        /// Fills <paramref name="model"/> (which keeps its own id) from a model file and brings
        /// it from the file's version up to the current one, one version step at a time.
        /// </summary>
        public static void FromISPM(Model model, ref ImgFileContents image, string contents)
        {
            var json = JObject.Parse(contents);
            var id = model.Id;
            JsonConvert.PopulateObject(contents, model, ReplaceSettings);
            model.Id = id;
            model.Generator = (string)json[nameof(Model.Generator)];
            if (json[ImageKey] != null)
            {
                image = new ImgFileContents { Data = System.Convert.FromBase64String((string)json[ImageKey]) };
            }

            int version = (int?)json[nameof(Model.Version)] ?? 1;
            if (version < 3) IspmV2Importer.UpdateModel(model);
            if (version < 4) IspmV3Importer.UpdateModel(model);
            if (version < 5) IspmV4Importer.UpdateModel(model);
            if (version < 6) IspmV5Importer.UpdateModel(model);
            if (version < 7) IspmV6Importer.UpdateModel(model);
            if (version < 8) IspmV7Importer.UpdateModel(model);
        }

        /// <summary>
        /// Fills <paramref name="model"/> from an NSPM model file; its "Gui" section is read by
        /// <see cref="NspmGui.Deserialize"/>.
        /// </summary>
        public static void FromNSPM(NspmModel model, string contents)
        {
            var json = JObject.Parse(contents);
            var gui = json["Gui"];
            json.Remove("Gui");
            JsonConvert.PopulateObject(json.ToString(), model, ReplaceSettings);
            model.Generator = (string)json[nameof(NspmModel.Generator)];
            if (gui != null)
            {
                model.Gui.Deserialize(gui.ToString());
            }
        }

        /// <summary>
        /// The model's name made fit for a file name.
        /// </summary>
        public static string GetCleanExportFilename(Model model)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string((model.Name ?? string.Empty).Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// Names of the flight modes of a new model, keyed from 0: "Flight Mode 1" and on, 10
        /// with extended flight modes, else 5.
        /// </summary>
        public static Dictionary<int, string> GetDefaultFlightModeNames(ModelType modelType, bool extendedFlightModes)
        {
            int count = extendedFlightModes ? 10 : 5;
            return Enumerable.Range(0, count).ToDictionary(i => i, i => $"Flight Mode {i + 1}");
        }

        /// <summary>
        /// Stores the current model cache in the model: the channel processor image, the trims,
        /// the warnings and, unless the model is another one's copy, the model information.
        /// </summary>
        public static void CopyCacheToModel(Model model, CurModel cache, bool includeModelInfo = false)
        {
            model.RawCache = cache._CPConfig.ToBytes();
            model.alternativeTrimCache = cache._runtimeTrimCache.ToBytes();
            model.WarningCache = cache._warningsCache.Copy();
            if (includeModelInfo)
            {
                model.ModelInfoCache = ModelInfo.FromRecord(cache.ModelInfoCache.ToRecord());
            }
        }

        /// <summary>
        /// Loads a stored model into a model cache.
        /// </summary>
        public static void CopyModelToCache(CurModel cache, Model model)
        {
            cache.UpdateCPCache(model.RawCache);
            if (model.alternativeTrimCache != null)
            {
                cache.UpdateTrimCache(model.alternativeTrimCache);
            }
            cache._warningsCache = model.WarningCache?.Copy() ?? new STRU_WARNINGS();
            cache.ModelInfoCache = ModelInfo.FromRecord(model.ModelInfoCache.ToRecord());
        }

        /// <summary>
        /// Makes <paramref name="target"/> hold what <paramref name="source"/> holds.
        /// </summary>
        public static void CopyCacheToCache(CurModel target, CurModel source)
        {
            target.UpdateCPCache(source._CPConfig.ToBytes());
            target.UpdateTrimCache(source._runtimeTrimCache.ToBytes());
            target._warningsCache = source._warningsCache.Copy();
            target.ModelInfoCache = ModelInfo.FromRecord(source.ModelInfoCache.ToRecord());
        }

        /// <summary>
        /// Brings a channel processor image written by <paramref name="generator"/> at model
        /// version <paramref name="version"/> (-1: not known, every step) up to date.
        /// </summary>
        public static void PatchCpCache(IChanProc chanProc, string generator, int version = -1)
        {
            if (version < 4) PatchV3Cp(chanProc);
            if (version < 5) PatchV4Cp(chanProc);
        }
        /// <summary>
        /// Gives a model from the first version the alert sections it did not have yet, with
        /// their defaults; sections it has are kept.
        /// </summary>
        public static void PatchAudioEvents(AudioEvents audioEvents, string generator)
        {
            var defaults = new AudioEvents(true);
            audioEvents.SwitchReports ??= defaults.SwitchReports;
            audioEvents.TelemetryWarnings ??= defaults.TelemetryWarnings;
            audioEvents.TimerReportList ??= defaults.TimerReportList;
            audioEvents.CenterTones ??= defaults.CenterTones;
            audioEvents.BindingAlerts ??= defaults.BindingAlerts;
            audioEvents.CustomReports ??= defaults.CustomReports;
            audioEvents.SteppingReports ??= defaults.SteppingReports;
            audioEvents.TrimReportList ??= defaults.TrimReportList;
            audioEvents.SpokenFlightModes ??= defaults.SpokenFlightModes;
            audioEvents.ModelStartWarningList ??= defaults.ModelStartWarningList;
            audioEvents.PreflightCheckLists ??= defaults.PreflightCheckLists;
            audioEvents.TouchReports ??= defaults.TouchReports;
            audioEvents.TrainerStateReport ??= defaults.TrainerStateReport;
        }

        /// <summary>
        /// The same for a model saved before version 4.
        /// </summary>
        public static void PatchAudioEventsForV4(AudioEvents audioEvents, string generator)
        {
            PatchAudioEvents(audioEvents, generator);
        }

        /// <summary>
        /// Gives a telemetry configuration saved before version 4 the file logging, gauge panel
        /// and dashboard sections it lacks.
        /// </summary>
        public static void PatchTelemetrySettingsForV4(TelemetryConfiguration configuration, string generator)
        {
            configuration.FileLoggingConfiguration ??= new TelemetryFileLoggingConfiguration();
            if (configuration.GaugePanel == null)
            {
                configuration.AddGaugePanelConfig();
            }
            if (configuration.TelemetryDashboard == null)
            {
                configuration.AddTelemetryDashboardConfig();
            }
        }

        /// <summary>
        /// The channel processor images of this project have one layout in every model version,
        /// so a version 3 image needs no change.
        /// </summary>
        public static void PatchV3Cp(IChanProc chanProc)
        {
        }

        /// <summary>
        /// As <see cref="PatchV3Cp"/>: reports whether the image was changed, which it never is.
        /// </summary>
        public static bool CheckPatchForV3Cp(IChanProc chanProc)
        {
            return false;
        }

        /// <summary>
        /// As <see cref="PatchV3Cp"/>, for a version 4 image.
        /// </summary>
        public static void PatchV4Cp(IChanProc chanProc)
        {
        }
    }
}
