/*
 * Finds the cached model whose ModelSlotNumber matches the given slot, replaces its Image string
 * and saves it through UpdateModelFile.
 */
using ModelLib.GenericModel;
using Newtonsoft.Json;
using System.Linq;
using UseCase.Boundary.Requests;

namespace AirWare.UI.Models
{
    public class ChangeModelImage : ModelUseCaseBase
    {
        public void SetImage(int ModelSlotNumber, string newIamge)
        {
            Model mod = ModelCache.Values.FirstOrDefault(m => { return m.ModelSlotNumber == ModelSlotNumber; });
            mod.Image = newIamge;
            UpdateModelFile(mod);
        }
	}
}
