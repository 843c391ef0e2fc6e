/*
 * Builds new setup records with type-specific defaults and registers them in the shared
 * ModelCache, keyed by slot number, and in storage through AddModelFile. CreateNewModel and
 * CreateTailoredModel both start from CreateDefaultModel, then run SanityCheckModel before adding
 * the model to the cache and writing its file. Any new creation path should keep that order. The
 * constructor seeds a default airplane setup whenever the cache has no entries. Slot numbers come
 * from a CRC of the model's Id unless a caller passes an explicit slot to CreateNewModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ModelLib.Audio_Events;
using ModelLib.Common;
using ModelLib.GenericModel;
using Shared.StorageModels;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;
using Shared.DataStructures;
using Shared.StorageModels.Telemetry;
using Android.Content.Res;
using Android.Graphics;
using UseCases.Exceptions;
using IXInterface;
using Constants = IXInterface.Constants;
using IXInterface.SupportStructs;

namespace AirWare.UI.Models
{
    public class CreateModel : ModelUseCaseBase
    {
        public CreateModel()
        {
            // Runs on every construction, so creating an instance of this use case is enough to
            // seed a setup into an empty cache.
            EnsureAtLeastOneModelExists();
        }

        private void EnsureAtLeastOneModelExists()
        {
            if (ModelCache.Count == 0)
            {
                // No slot is passed, so the seeded airplane setup keeps the CRC-derived slot from
                // CreateDefaultModel.
                CreateNewModel(DefaultModelName, Constants.ModelType.Airplane);
            }
        }

        public int Createmodel(string ModelName, Constants.ModelType modelType, int newSlotNum = -1)
        {
            return CreateNewModel(ModelName, modelType, newSlotNum);
        }

        internal int CreateNewModel(string modelName, Constants.ModelType modelType, int newSlotNum = -1)
        {
            var model = CreateDefaultModel(modelName, modelType);
            // A value of -1 means no slot was requested. Any other value replaces the CRC-derived
            // slot and also becomes uniqueID, so the two stay equal, as CreateDefaultModel keeps
            // them.
            if (newSlotNum != -1)
            {
                model.ModelSlotNumber = newSlotNum;
                model.ModelInfoCache.uniqueID = (ulong) model.ModelSlotNumber;
            }
            // The check runs before the model is cached or written, so both see the checked
            // values.
            SanityCheckModel(model);
            ModelCache.Add(model.ModelSlotNumber, model);
            AddModelFile(model);
            return model.ModelSlotNumber;
        }

        public Model CreateDefaultModel(string modelName, Constants.ModelType modelType)
        {
            var newOrderNo = 0;
            
            var newFmNames = ModelUtils.GetDefaultFlightModeNames(modelType, Globals.Features.ExtendedFlightModesSupported);
            if (ModelCache.Count > 0)
            {
                // Places the new setup after all others. Sort orders 0, 3 and 5 give 6, and an
                // empty cache leaves 0.
                var x = ModelCache.Values.OrderBy(x => x.SortOrder).Last().SortOrder + 1;
                newOrderNo = x;
            }
            // The detached CurModel serves only as a buffer. It takes the type's default
            // configuration bytes, and its _CPConfig is serialized into RawCache below. A type not
            // listed in the switch keeps whatever CurModel starts with.
            var dummyCPComms = new CurModel(null);
            var image = GetDefaultModelImage(modelType);

            switch (modelType)
            {
                case Constants.ModelType.Airplane:
                    dummyCPComms.UpdateCPCache(Globals.DefaultAcro.ToBytes());
                    break;
                case Constants.ModelType.Heli:
                    dummyCPComms.UpdateCPCache(Globals.DefaultHeli.ToBytes());
                    break;
                case Constants.ModelType.Sailplane:
                    dummyCPComms.UpdateCPCache(Globals.DefaultSail.ToBytes());
                    break;
                case Constants.ModelType.Multirotor:
                    dummyCPComms.UpdateCPCache(Globals.DefaultMulti.ToBytes());
                    break;
            }

            // ModelSlotNumber is set to ScopeIdentity here only provisionally, because the CRC
            // step below overwrites it.
            var model = new Model 
            {
                EnableXPlusAccess = 0,
                Category = modelType,
                Name = GetValidModelName(modelName),
                SortOrder = newOrderNo,

                ModelSlotNumber = ScopeIdentity,
                IsTemplete = false,
                MonitorChannelCount = Globals.Features.MaxChannelsDisplayed.ToString(),
                ModelNoteText = " ",
                NightMode = false,

                FlightModeDisplayName = newFmNames,
                FMKey = 0,
                Type = modelType,
                SpokenFlightModeName = Model.CloneNameDictionary(newFmNames),
                SetupSensorConfigurationModel = new Dictionary<int, SensorConfigurationModel>(),
                VtxModel = new VtxModel(),
                TelemetrySetting = new TelemetrySettings(),
                timerFirstViewModel =  TimerViewModel.NewTimer1(),
                timerSecondViewModel = TimerViewModel.NewTimer2(),
                SpokenFMKey = 0,
                ModelInfoCache = new ModelInfo(),
                RawCache = dummyCPComms._CPConfig.ToBytes(),
                Image = image,
                alternativeTrimCache = new RuntimeTrims().ToBytes(),
                WarningCache = new STRU_WARNINGS(),
                AudioEvent = new AudioEvents(true),
                DimTheDisplay = 0,
                ScreenBrightness = 100,
                LapTimer = new LapTimer(),
                MenuModelSetup = new MenuModelSetup(),
                OtfMapping = new OtfMappingTable(),
                telemetryConfiguration = new TelemetryConfiguration(),
                SmartGaugeSensors = new SmartDashboardConfiguration(),
                CustomNames = new CustomSwitchNames()
            };
            
            model.SmartGaugeSensors.InitDefault();
            if (modelType == Constants.ModelType.Sailplane)
            {
                // For sailplanes, the first stick warning is switched off by setting its type to
                // 0.
                model.WarningCache.sticks.Items[0].warningType = 0;
            }
            model.telemetryConfiguration.TelemetryDashboard.Add(Util.TelemetryUtils.GetDefaultTelemetryDashboardItems(), "");
            // The match value is derived from ScopeIdentity plus one and is narrowed to a byte for
            // the model info.
            var validMatch = GetValidModelMatch(ScopeIdentity+1);
            model.ModelInfoCache.modelMatch = (byte)(int)validMatch;

            var bytes = Encoding.ASCII.GetBytes(model.Id);
            // The slot number is the CRC of the Id's ASCII bytes, and uniqueID mirrors it, so both
            // identify the setup by its Id rather than by ScopeIdentity.
            model.ModelSlotNumber = (int)IXInterface.CrcUtils.CalculateCRC(bytes);
            model.ModelInfoCache.uniqueID = (ulong)model.ModelSlotNumber;

            // Each type gets its own first-timer switch. Sailplanes also clear the second timer's
            // switch, and other types keep the defaults from NewTimer1 and NewTimer2.
            if (modelType == Constants.ModelType.Heli)
            {
                model.timerFirstViewModel.SwitchSource = Constants.DEVID.Model_10_19_Series_CH10;
            }
            else if (modelType == Constants.ModelType.Airplane)
            {
                model.timerFirstViewModel.SwitchSource = Constants.DEVID.NXT_Use_TweenX_Stick_V;
            }
            else if(modelType == Constants.ModelType.Sailplane)
            {
                model.timerFirstViewModel.SwitchSource = Constants.DEVID.Model_10_19_Series_CH2_Inv;
                model.timerSecondViewModel.SwitchSource = Constants.DEVID.Unassigned;
            }
            else if (modelType == Constants.ModelType.Multirotor)
            {
                model.timerFirstViewModel.SwitchSource = Constants.DEVID.NXT_Use_TweenX_Stick_V;
            }
            
            return model;
        }

        /// <summary>
        /// Unlike CreateNewModel, this always keeps the CRC-derived slot and returns nothing.
        /// </summary>
        public void CreateTailoredModel(string modelName, Constants.ModelType modelType, byte[] _rawCache, byte[] _trimCache,byte xPlusEnabled, Resources res)
        {
            var model = CreateDefaultModel(modelName, modelType);
            model.IsActive = false;
            // Cloning the caller's buffers means later changes to _rawCache or _trimCache do not
            // reach the stored model.
            model.RawCache = (byte[])_rawCache.Clone();
            model.alternativeTrimCache = (byte[])_trimCache.Clone();
           
            model.EnableXPlusAccess = xPlusEnabled;
            // Runs after the tailored caches and the XPlus flag are in place and before the sanity
            // check.
            ExtractCenterTones(model, res);

            SanityCheckModel(model);

            ModelCache.Add(model.ModelSlotNumber, model);

            AddModelFile(model);
        }

        private bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            // Compares element by element, so two distinct arrays with the same bytes are equal,
            // and two nulls also compare equal.
            return StructuralComparisons.StructuralEqualityComparer.Equals(a1, a2);
        }
        /// <summary>
        /// Both helpers return ScopeIdentity as it stands, not the CRC slot that CreateDefaultModel
        /// assigns.
        /// </summary>
        internal static int GetNewModelSlotNumber()
        {
            return ScopeIdentity;
        }

        internal int GetLastCreatedModelSlotNumber()
        {
          return ScopeIdentity;
        }
    }
}
