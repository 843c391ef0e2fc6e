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
            // Key 0 must exist, or the indexer throws KeyNotFoundException. Slot keys derived from
            // a CRC are usually not 0.
            return ModelCache[0];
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
