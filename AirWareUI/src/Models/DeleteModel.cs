/*
 * Removes a setup's stored file through DeleteModelFile, refusing when the cache holds only one
 * setup. It can also check a delete request's slot number against MAX_MODEL_SLOT_NUMBER.
 */
using ModelLib.GenericModel;
using System.Linq;
using UseCase.Boundary.Requests;
using UseCases.Exceptions;

namespace AirWare.UI.Models
{
    public class DeleteModel : ModelUseCaseBase
    {

        public void deleteModel(Model model)
        {
          DeleteModelInSlot(model);
        }

        internal void ValidateRequest(IDeleteModel deleteModel)
        {
            if (deleteModel.ModelSlotNumber > MAX_MODEL_SLOT_NUMBER)
            {
                throw new UseCases.Exceptions.InvalidModelSlotException();
            }
        }

        internal void DeleteModelInSlot(Model model)
        {
            // With one setup left the delete throws DeleteLastModelException, so the last setup is
            // kept.
            if (ModelCache.Count == 1)
            {
                throw new DeleteLastModelException();
            }
            DeleteModelFile(model);
        }

        private void SelectFirstExistingModel()
        {
            // Picks the setup with the lowest slot number and selects it through a fresh
            // SelectModel.
            var modelToSelect = ModelCache.Values.OrderBy(m => m.ModelSlotNumber).First();
            var selectModel = new SelectModel();
            selectModel.SelectModelInSlot (modelToSelect.ModelSlotNumber);
        }
    }
}
