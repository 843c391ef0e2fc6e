/*
 * Finds the cached entry whose dictionary key equals the given number and sets its SortOrder in
 * memory. Nothing here writes the model file.
 */
using IXInterface.Constants;
using UseCase.Boundary.Requests;
using ModelLib.GenericModel;
using System.Linq;

namespace AirWare.UI.Models
{
    public class UpdateModelSortOrder : ModelUseCaseBase
    {
        public void updateModelSlotOrder(int ModelSlotNumber, int sortOrder)
        {
            var modelToUpdate = ModelUseCaseBase.ModelCache.Where(m => m.Key == ModelSlotNumber).FirstOrDefault().Value;
            modelToUpdate.SortOrder = sortOrder;
        }
    }
}
