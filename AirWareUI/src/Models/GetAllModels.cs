using ModelLib.GenericModel;
using System.Collections.Generic;
using System.Linq;

namespace AirWare.UI.Models
{
    public class GetAllModels : ModelUseCaseBase
    {
        public IEnumerable<Model> getAllModel()
        {
            return GetModels();
        }

        public Model getFirstModel()
        {
            // Slot keys derived from a CRC are usually not 0, so take the lowest existing key.
            return ModelCache.Keys.OrderBy(x => x).Select(k => ModelCache[k]).FirstOrDefault();
        }

        internal IEnumerable<Model> GetModels()
        {
            // The sorted array is built and then discarded. Callers get the values in dictionary
            // order, not sorted by slot.
            var ordered = ModelCache.Keys.OrderBy(x => x);
            Model[] sorted = ordered.Select(this.GetModelInCacheSlot).ToArray();

            return ModelCache.Values.ToArray();
        }
    }
}
