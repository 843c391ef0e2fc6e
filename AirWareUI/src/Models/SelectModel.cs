/*
 * Makes a model slot the selected one by storing its slot number in SelectedModelSlot and in
 * Globals.CurrentModelIndex. SetModel also runs ReinitializeCaches afterwards, while
 * SetSelectionModel only records the selection. StartIntegratedTimer hands its flags to a new
 * ManageIntegratedTimer.
 */
using UseCase.Boundary.Requests;
using ModelLib.GenericModel;
using UseCases.Exceptions;
using UseCases.UseCases;
using System.Linq;
using Newtonsoft.Json;
using AirWare.UI.Util;
using IXInterface.Constants;
using Newtonsoft.Json.Converters;
using System.Collections.Concurrent;
using Shared;

namespace AirWare.UI.Models
{
    public class SelectModel : ModelUseCaseBase
    {
        public void SetModel(int ModelSlotNumber)
        {
            SelectModelInSlot(ModelSlotNumber);
            new ReinitializeCaches().Execute(new UseCase.Boundary.Requests.BoundaryRequest());
        }

        public void SetSelectionModel(int ModelSlotNumber)
        {
            SelectModelInSlot(ModelSlotNumber);
        }

        internal void SelectModelInSlot(int modelSlotNumber)
        {
            // The dictionary key of the model in this slot is found by matching ModelSlotNumber.
            // First throws InvalidOperationException when no cached model has that slot number.
            // The key is then checked by ValidateModelExistsInSlot before either selection field
            // is written.
            int modelId = ModelUseCaseBase.ModelCache.Where(m => m.Value.ModelSlotNumber == modelSlotNumber).First().Key;
            ValidateModelExistsInSlot(modelId);
            SelectedModelSlot = modelSlotNumber;
            Globals.CurrentModelIndex = modelSlotNumber;
        }

        internal static void StartIntegratedTimer(bool isResetTimer, bool isShouldStopAllTimer, int modelSlotNumber)
        {
            ManageIntegratedTimer manageIntegratedTimer = new ManageIntegratedTimer();
            manageIntegratedTimer.manageIntegratedTimer(isResetTimer, isShouldStopAllTimer, modelSlotNumber);
        }

        internal int GetSelectedModelSlot()
        {
            return SelectedModelSlot;
        }
    }
}
