/*
 * Renames the cached model whose slot number matches, passing the new name through
 * GetValidModelName and then writing the model back with UpdateModelFile.
 */
using IXInterface.Constants;
using UseCase.Boundary.Requests;
using ModelLib.GenericModel;
using System.Linq;

namespace AirWare.UI.Models
{
    public class RenameModel : ModelUseCaseBase
    {
        public void renameModel (int ModelSlotNumber, string NewName)
        {
            var modelToUpdate = ModelCache.Values.FirstOrDefault(m => m.ModelSlotNumber == ModelSlotNumber);
            modelToUpdate.Name = GetValidModelName(NewName);
            UpdateModelFile(modelToUpdate);
        }
    }
}
