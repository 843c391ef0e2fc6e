using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content.Res;
using IXInterface;
using IXInterface.Constants;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using ModelLib.NSPM;
using Newtonsoft.Json;
using Obderex.Toolbox;
using Shared.DataStructures;
using UseCases.Exceptions;

namespace AirWare.UI.Models
{
    /// <summary>
    /// Base of the model use cases. It holds the cache of every model, keyed by slot number, and
    /// keeps one file per model (JSON, named by the model Id) in Globals.CacheStoragePath; the
    /// saved templates are kept the same way in Globals.TemplateStoragePath. The cache is read from
    /// the files on first use and after it has been cleared.
    /// </summary>
    public abstract class ModelUseCaseBase
    {
        /// <summary>
        /// A model or template file that cannot be read back.
        /// </summary>
        public class ModelCorruptedException : Exception
        {
            public ModelCorruptedException(string path, Exception inner)
                : base("Model file is corrupted: " + path, inner)
            {
            }
        }

        /// <summary>
        /// Slot numbers are the CRC of the model Id, so every int is a slot.
        /// </summary>
        internal const int MAX_MODEL_SLOT_NUMBER = int.MaxValue;

        /// <summary>
        /// Model match ids run from 1 to 250, as on the model match screen.
        /// </summary>
        private const int MAX_MODEL_MATCH = 250;

        protected const string DefaultModelName = "Model";

        private const string FileExtension = ".json";

        private static Dictionary<int, Model> _modelCache;
        protected static bool _isModelCachePopulated;
        private static int? _selectedModelSlot;
        private static List<TemplateDesc> _templateCacheInfo;
        private static Dictionary<int, Model> _templateCache;

        /// <summary>
        /// Models are saved from the UI and from the CP's event threads; one write at a time, so a
        /// shorter write never leaves the tail of a longer one in the file.
        /// </summary>
        private static readonly object _writeLock = new object();

        protected static Dictionary<int, Model> ModelCache
        {
            get
            {
                if (_modelCache == null)
                {
                    ReloadModelCache();
                }
                return _modelCache;
            }
            set
            {
                _modelCache = value;
                _isModelCachePopulated = value != null;
            }
        }

        /// <summary>
        /// Number of models in the cache: a new model takes this index and this plus one as its
        /// model match.
        /// </summary>
        protected static int ScopeIdentity => ModelCache.Count;

        /// <summary>
        /// Until a model is selected here, the slot saved at start-up is the selected one.
        /// </summary>
        protected static int SelectedModelSlot
        {
            get => _selectedModelSlot ?? Globals.CurrentModelIndex;
            set => _selectedModelSlot = value;
        }

        protected static List<TemplateDesc> TemplateCacheInfo
        {
            get
            {
                if (_templateCacheInfo == null)
                {
                    ReloadTemplateCache();
                }
                return _templateCacheInfo;
            }
        }

        protected static Dictionary<int, Model> TemplateCache
        {
            get
            {
                if (_templateCache == null)
                {
                    ReloadTemplateCache();
                }
                return _templateCache;
            }
        }

        public static IEnumerable<TemplateDesc> GetTemplateCacheInfo()
        {
            return TemplateCacheInfo;
        }

        public static Model GetTemplate(int token)
        {
            return TemplateCache.TryGetValue(token, out var template) ? template : null;
        }

        protected static TemplateDesc GetTemplateDescription(int token)
        {
            return TemplateCacheInfo.FirstOrDefault(t => t.Token == token);
        }

        /// <summary>
        /// Reads every model file. A file that cannot be read is left out, unless it is the selected
        /// model's: that one throws ModelCorruptedException, for which the start shows that the
        /// model failed to load.
        /// </summary>
        protected static void ReloadModelCache()
        {
            var cache = new Dictionary<int, Model>();
            foreach (var model in ReadModels(Globals.CacheStoragePath))
            {
                cache[model.ModelSlotNumber] = model;
            }
            ModelCache = cache;
        }

        private static void ReloadTemplateCache()
        {
            var infos = new List<TemplateDesc>();
            var templates = new Dictionary<int, Model>();
            foreach (var template in ReadModels(Globals.TemplateStoragePath))
            {
                var desc = new TemplateDesc
                {
                    IsDefault = false,
                    Filepath = ModelFilePath(Globals.TemplateStoragePath, template.Id),
                    Name = template.Name,
                    Image = template.Image
                };
                infos.Add(desc);
                templates.Add(desc.Token, template);
            }
            _templateCacheInfo = infos;
            _templateCache = templates;
        }

        private static List<Model> ReadModels(string folder)
        {
            var models = new List<Model>();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return models;
            }
            foreach (var path in Directory.GetFiles(folder, "*" + FileExtension).OrderBy(p => p))
            {
                Model model = null;
                Exception error = null;
                try
                {
                    model = JsonConvert.DeserializeObject<Model>(File.ReadAllText(path));
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                if (model == null)
                {
                    // The file is named by the model Id, whose CRC is the model's slot.
                    if ((int)CrcUtils.CalculateCRC(Encoding.ASCII.GetBytes(Path.GetFileNameWithoutExtension(path))) == SelectedModelSlot)
                    {
                        throw new ModelCorruptedException(path, error);
                    }
                    Shared.SollazaLogger.WriteLine("Left out the unreadable model file " + path);
                    continue;
                }
                models.Add(model);
            }
            return models;
        }

        private static string ModelFilePath(string folder, string id)
        {
            return Path.Combine(folder, id + FileExtension);
        }

        private static string WriteModel(string folder, Model model)
        {
            lock (_writeLock)
            {
                Directory.CreateDirectory(folder);
                string path = ModelFilePath(folder, model.Id);
                File.WriteAllText(path, JsonConvert.SerializeObject(model));
                return path;
            }
        }

        protected void AddModelFile(Model model)
        {
            WriteModel(Globals.CacheStoragePath, model);
        }

        protected void UpdateModelFile(Model model)
        {
            WriteModel(Globals.CacheStoragePath, model);
        }

        /// <summary>
        /// Removes the model from the cache and deletes its file.
        /// </summary>
        protected void DeleteModelFile(Model model)
        {
            ModelCache.Remove(model.ModelSlotNumber);
            string path = ModelFilePath(Globals.CacheStoragePath, model.Id);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        protected string AddTemplateModel(Model model, string id)
        {
            model.Id = id;
            model.IsTemplete = true;
            return WriteModel(Globals.TemplateStoragePath, model);
        }

        protected void StoreTemplateModel(Model model)
        {
            WriteModel(Globals.TemplateStoragePath, model);
        }

        protected Model GetModelInCacheSlot(int key)
        {
            return ModelCache[key];
        }

        protected Model GetModelInCPSlot(int slotNumber)
        {
            return ModelCache.Values.FirstOrDefault(m => m.ModelSlotNumber == slotNumber);
        }

        protected Model GetModelByID(string id)
        {
            return ModelCache.Values.FirstOrDefault(m => m.Id == id);
        }

        protected void ValidateModelExistsInSlot(int key)
        {
            if (!ModelCache.ContainsKey(key))
            {
                throw new ModelNotFoundException();
            }
        }

        /// <summary>
        /// A blank name becomes the default name; others are trimmed.
        /// </summary>
        protected string GetValidModelName(string name)
        {
            return string.IsNullOrWhiteSpace(name) ? DefaultModelName : name.Trim();
        }

        protected string GetDefaultModelImage(ModelType modelType)
        {
            return Model.GetDefaultImageResource(modelType);
        }

        /// <summary>
        /// Wraps any number into 1 to 250: 251 gives 1, 0 gives 250.
        /// </summary>
        protected static int GetValidModelMatch(int match)
        {
            return ((match - 1) % MAX_MODEL_MATCH + MAX_MODEL_MATCH) % MAX_MODEL_MATCH + 1;
        }

        /// <summary>
        /// Gives a model read from elsewhere the parts every screen reads: a valid name, an image
        /// and a model match id in range.
        /// </summary>
        protected void SanityCheckModel(Model model)
        {
            model.Name = GetValidModelName(model.Name);
            if (string.IsNullOrEmpty(model.Image))
            {
                model.Image = GetDefaultModelImage(model.Category);
            }
            if (model.ModelInfoCache == null)
            {
                model.ModelInfoCache = new ModelInfo();
            }
            model.ModelInfoCache.modelMatch = (byte)GetValidModelMatch(model.ModelInfoCache.modelMatch);
        }

        /// <summary>
        /// A full copy under a new Id and name, with its own slot number (the CRC of the new Id)
        /// and a stopped usage timer.
        /// </summary>
        protected Model CopyModelToModel(string newName, Model srcModel)
        {
            var copy = JsonConvert.DeserializeObject<Model>(JsonConvert.SerializeObject(srcModel));
            copy.Id = Randomizer.NewGuid();
            copy.Name = GetValidModelName(newName);
            copy.ModelSlotNumber = (int)CrcUtils.CalculateCRC(Encoding.ASCII.GetBytes(copy.Id));
            copy.ModelInfoCache.uniqueID = (ulong)copy.ModelSlotNumber;
            copy.StartTime = null;
            copy.HistoricalTimeInSeconds = 0;
            copy.ToatalSleepSeconds = 0;
            copy.CurrentTime = 0;
            return copy;
        }

        /// <summary>
        /// The stick devices whose centre reports the channel processor holds, in the order of the
        /// model's centre tones.
        /// </summary>
        private static readonly DEVID[] CenterReportDevices =
        {
            DEVID.DEV_PILOT, DEVID.DEV_WINGMAN, DEVID.DEV_CENTER, DEVID.DEV_EXT_CENTER
        };

        /// <summary>
        /// Writes the model's centre tones into the centre report alarms of its channel processor
        /// image, so an export of the image carries them: a silent tone clears the alarm.
        /// </summary>
        public static void ApplyCenterTonesToCP(Model model)
        {
            var cp = new CurModel(null);
            cp.UpdateCPCache(model.RawCache);
            foreach (var tone in model.AudioEvent.CenterTones)
            {
                var devId = (DEVID)tone.AssociatedTone.EventId;
                if (!CenterReportDevices.Contains(devId))
                {
                    continue;
                }
                var report = cp._CPConfig.GetCenterReport(devId);
                if (report == null)
                {
                    continue;
                }
                report.Alarm = tone.ReportData.type == WarningReportTypes.Silence ? 0u : 1u;
                cp._CPConfig.SetCenterReport(report, devId);
            }
            model.RawCache = cp._CPConfig.ToBytes();
        }

        /// <summary>
        /// Takes over an imported NSPM model into a new model of its type: the channel processor
        /// image and trims, X-Plus access, bind info, the note and the named flight modes; the
        /// centre tones are then read from the image.
        /// </summary>
        public static void ApplyNspmToModel(NspmModel nspmModel, Model model, Resources res)
        {
            if (nspmModel.RawCache != null)
            {
                model.RawCache = (byte[])nspmModel.RawCache.Clone();
            }
            if (nspmModel.alternativeTrimCache != null)
            {
                model.alternativeTrimCache = (byte[])nspmModel.alternativeTrimCache.Clone();
            }
            model.EnableXPlusAccess = nspmModel.EnableXPlusAccess;
            model.ModelInfoCache.bindInfo = nspmModel.BindInfo;
            if (!string.IsNullOrEmpty(nspmModel.Gui.Comment))
            {
                model.ModelNoteText = nspmModel.Gui.Comment;
            }
            var names = nspmModel.Gui.FMode_Names.fmName;
            for (int i = 0; i < names.Length; i++)
            {
                if (!string.IsNullOrEmpty(names[i]))
                {
                    model.FlightModeDisplayName[i] = names[i];
                }
            }
            ExtractCenterTones(model, res);
        }

        /// <summary>
        /// The reverse of ApplyCenterTonesToCP for a model made from an imported image. A model
        /// without centre tones first gets the seven the centre tone screen starts with; then each
        /// stick whose centre report alarm is set gets a tone and the others are silent.
        /// </summary>
        protected static void ExtractCenterTones(Model model, Resources res)
        {
            var tones = model.AudioEvent.CenterTones;
            if (tones.Count == 0)
            {
                foreach (var devId in CenterReportDevices)
                {
                    tones.Add(new CenterTone(ValidEventType.Center_Tone, devId, WarningReportTypes.Silence, string.Empty));
                }
                tones.Add(new CenterTone(ValidEventType.Center_Tone, DEVID.DEV_GOV, WarningReportTypes.Wref, string.Empty));
                tones.Add(new CenterTone(ValidEventType.Center_Tone, DEVID.DEV_T_O, WarningReportTypes.Wref, string.Empty));
                tones.Add(new CenterTone(ValidEventType.Center_Tone, DEVID.DEV_THR_TLR, WarningReportTypes.Wref, string.Empty));
            }

            var cp = new CurModel(null);
            cp.UpdateCPCache(model.RawCache);
            foreach (var devId in CenterReportDevices)
            {
                var tone = tones.FirstOrDefault(t => t.AssociatedTone.EventId == (int)devId);
                var report = cp._CPConfig.GetCenterReport(devId);
                if (tone != null && report != null)
                {
                    tone.ReportData.type = report.Alarm != 0 ? WarningReportTypes.TONE : WarningReportTypes.Silence;
                }
            }
        }
    }
}
