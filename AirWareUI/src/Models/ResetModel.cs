/*
 * Resets the model in one slot to factory defaults for a chosen model type. ResetModelInSlot
 * builds a throwaway CurModel whose control-parameter cache comes from that type's defaults. It
 * then overwrites the settings of the cached model in the slot, sets each timer's switch source by
 * type and saves the model file. If the old image was the model's own per-model file, that file is
 * then deleted. resetModel runs ReinitializeCaches only after all of this, so the rebuilt caches
 * read the rewritten model.
 */
using System;
using IXInterface.Constants;
using UseCase.Boundary.Requests;
using UseCases.Exceptions;
using UseCases.UseCases;
using ModelLib.GenericModel;
using ModelLib.Audio_Events;
using System.IO;
using AirWare.UI.Util;
using System.Linq;
using ModelLib.Common;
using IXInterface.Model;
using IXInterface.SupportStructs;
using System.Collections.Generic;
using Shared.ViewModels;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.StorageModels.Telemetry;
using Shared.DataStructures;
using Shared.StorageModels;

namespace AirWare.UI.Models
{
    public class ResetModel : ModelUseCaseBase
    {
        /// <summary>
        /// Resets the slot and then rebuilds the caches. ReinitializeCaches still runs when the
        /// slot is empty and ResetModelInSlot has returned without writing anything.
        /// </summary>
        public void resetModel(int ModelSlotNumber, ModelType modelType, string ModelName)
        {
            ResetModelInSlot(ModelSlotNumber, modelType, ModelName);
            new ReinitializeCaches().Execute(new UseCase.Boundary.Requests.BoundaryRequest());
        }

        /// <summary>
        /// Only slot numbers greater than MAX_MODEL_SLOT_NUMBER raise InvalidModelSlotException. A
        /// slot equal to the maximum passes.
        /// </summary>
        internal void ValidateRequest(IResetModel deleteModel)
        {
            if (deleteModel.ModelSlotNumber > MAX_MODEL_SLOT_NUMBER)
            {
                throw new InvalidModelSlotException();
            }
        }

        /// <summary>
        /// The name given in ModelName is passed through GetValidModelName before it is stored. The
        /// image becomes the default image for the new type.
        /// </summary>
        internal void ResetModelInSlot(int modelSlotNumber, ModelType modelType, string ModelName)
        {
            string image = "model_1";
            var defaultModel = new CurModel(null);
            Dictionary<int, string> defaultFlightmodeNames = new Dictionary<int, string>();
            defaultFlightmodeNames = ModelUtils.GetDefaultFlightModeNames(modelType, Globals.Features.ExtendedFlightModesSupported);
            image = GetDefaultModelImage(modelType);
            // For a model type outside these four cases, defaultModel keeps the cache built by new
            // CurModel(null), and RawCache at the end is taken from that.
            switch (modelType)
            {
                case ModelType.Plane:      //Fixed Wing
                    defaultModel.UpdateCPCache(Globals.DefaultAcro.ToBytes());
                    break;
                case ModelType.Heli:       //Heli
                    defaultModel.UpdateCPCache(Globals.DefaultHeli.ToBytes());
                    break;
                case ModelType.Sailplane:  //Glider
                    defaultModel.UpdateCPCache(Globals.DefaultSail.ToBytes());
                    break;
                case ModelType.Multirotor: //Multi-Rotor
                    defaultModel.UpdateCPCache(Globals.DefaultMulti.ToBytes());
                    break;
            }

            string oldImageId = string.Empty;
            string oldImage = string.Empty;
            bool isOldImageDefaultForModel = false;

            // The lookup matches on each model's ModelSlotNumber, not on the dictionary key. With
            // no match the method returns, and nothing is reset, saved or deleted.
            var model = ModelCache.Values.FirstOrDefault(m => m.ModelSlotNumber == modelSlotNumber);
            if (model == null)
                return;
            if (model != null)
            {
                oldImageId = model.Id;
                oldImage = model.Image;
                // An image equal to the model's Id marks a per-model image file. The flag and the
                // old name are kept so that file can be removed after the new default image has
                // been saved.
                if (model.Image.Equals(model.Id))
                    isOldImageDefaultForModel = true; 
                model.EnableXPlusAccess = 0;
                model.Category = modelType;
                model.SubCategory = 0;
                model.Name = GetValidModelName(ModelName);
                model.Image = image;
                model.MonitorChannelCount = Globals.Features.MaxChannelsDisplayed.ToString();
                model.ModelNoteText = " ";
                model.NightMode = false;
                model.alternativeTrimCache = new RuntimeTrims().ToBytes() ;
                model.FlightModeDisplayName = defaultFlightmodeNames;
                // The spoken names start from the same default names as the display names, passed
                // through CloneNameDictionary.
                model.SpokenFlightModeName = ModelLib.GenericModel.Model.CloneNameDictionary(defaultFlightmodeNames);
                // This stores the bytes of the type-specific default configuration that the switch
                // above loaded, so that switch has to run before this line.
                model.RawCache = defaultModel._CPConfig.ToBytes();
                model.DimTheDisplay = 0;
                model.timerFirstViewModel = TimerViewModel.NewTimer1();
                model.timerSecondViewModel = TimerViewModel.NewTimer2();
                model.WarningCache = new STRU_WARNINGS();
                model.AudioEvent = new AudioEvents(true);
                model.LapTimer = new LapTimer();
                model.SpokenFMKey = 0;
                model.TelemetrySetting = new TelemetrySettings();
                model.VtxModel = new VtxModel();
                model.SetupSensorConfigurationModel = new Dictionary<int, SensorConfigurationModel>();
                model.FMKey = 0;
                model.telemetryConfiguration = new TelemetryConfiguration();
                model.MenuModelSetup = new MenuModelSetup();
                model.OtfMapping = new OtfMappingTable();
                model.SmartGaugeSensors = new SmartDashboardConfiguration();
                // InitDefault is called on the new SmartDashboardConfiguration, so the gauge setup
                // holds its defaults and not only an empty object.
                model.SmartGaugeSensors.InitDefault();
                model.RxCapabilities = 0;
                model.ReceiverType = 0;
                model.CustomNames = new CustomSwitchNames();
            }

            // An empty slot has already returned above, so model is set here. It relies on
            // telemetryConfiguration having just been replaced by a new one.
            model.telemetryConfiguration.TelemetryDashboard.Add(TelemetryUtils.GetDefaultTelemetryDashboardItems(), "");

            //Do not remove manual resetting of switchsource as its properties are set conditionally
            if (modelType == ModelType.Heli)
            {
                // These assignments come after the fresh timers from NewTimer1 and NewTimer2. Only
                // the sailplane also sets the second timer, to DEVID_NULL. Any other type keeps
                // the timers' own switch sources.
                model.timerFirstViewModel.SwitchSource = DEVID.DEVID_THROTTLE;
            }
            else if (modelType == ModelType.Plane)
            {
                model.timerFirstViewModel.SwitchSource = DEVID.DEVID_FLAP_VR;
            }
            else if (modelType == ModelType.Sailplane)
            {
                model.timerFirstViewModel.SwitchSource = DEVID.DEVID_OVERRIDE;
                model.timerSecondViewModel.SwitchSource = DEVID.DEVID_NULL;
            }
            else if (modelType == ModelType.Multirotor)
            {
                model.timerFirstViewModel.SwitchSource = DEVID.DEVID_FLAP_VR;
            }

            // The model is saved before the old image is deleted, so a failed delete cannot undo
            // the reset.
            UpdateModelFile(model);
            if (isOldImageDefaultForModel)
            {
                try
                {
                    // An empty path or a missing file skips the delete. Any exception from the
                    // lookup or the delete is swallowed, so cleanup of the image never makes the
                    // reset fail.
                    string imgProtocolPath = Utils.GetInternalImagePath(oldImage);
                    if (imgProtocolPath.Length > 0 && File.Exists(imgProtocolPath))
                    {
                        File.Delete(imgProtocolPath);
                    }
                } catch(Exception) { }
            }
        }

        private bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            return System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(a1, a2);
        }
    }
}
