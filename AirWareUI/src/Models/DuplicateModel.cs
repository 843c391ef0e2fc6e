/*
 * Copies existing setups into new ones. CopyModel and LoadTemplateModel add the copy to ModelCache
 * and write its file, while CopyModelForTemplate stores it as a template in TemplateCache and
 * TemplateCacheInfo instead. All three do nothing and return 0 when ModelCache is empty. Copies
 * come from CopyModelToModel, and those bound for the cache go through SanityCheckModel before
 * being added and written.
 */
using ModelLib.GenericModel;
using System;
using System.Linq;
using UseCase.Boundary.Requests;
using Android.Content.Res;
namespace AirWare.UI.Models
{
    public class DuplicateModel : ModelUseCaseBase
    {
        public int CopyModel(string NewModelName, int SrcModelNumber, int DstModelSlotNumber, Model SrcModel)
        {
            int retval = 0;
            
            if (ModelCache.Count > 0)
            {
                int newOrderNo = 0;
                if (ModelCache.Count > 0)
                {
                    // Orders the copy after every existing setup, so a highest SortOrder of 4
                    // gives 5.
                    var x = ModelCache.Values.OrderBy(x => x.SortOrder).Last().SortOrder + 1;
                    newOrderNo = x;
                }
                var Workmodel = CopyModelToModel(NewModelName, SrcModel);
                Workmodel.SortOrder = newOrderNo;
                // The match value comes from the destination slot plus one, but the cache key is
                // the copy's own ModelSlotNumber, not DstModelSlotNumber.
                var validMatch = GetValidModelMatch(DstModelSlotNumber + 1);
                Workmodel.ModelInfoCache.modelMatch = (byte)(int)validMatch;
                SanityCheckModel(Workmodel);
                ModelCache.Add(Workmodel.ModelSlotNumber, Workmodel);
                AddModelFile(Workmodel);
                retval = Workmodel.ModelSlotNumber;
            }

            return retval;
        }

        public int LoadTemplateModel(string NewModelName, int SrcModelNumber, int DstModelSlotNumber, Model SrcModel)
        {
            int retval = 0;

            if (ModelCache.Count > 0)
            {
                int newOrderNo = 0;
                if (ModelCache.Count > 0)
                {
                    var x = ModelCache.Values.OrderBy(x => x.SortOrder).Last().SortOrder + 1;
                    newOrderNo = x;
                }
                // Follows the same steps as CopyModel. The match value and SortOrder are
                // independent, so their order here does not matter.
                var Workmodel = CopyModelToModel(NewModelName, SrcModel);
                var validMatch = GetValidModelMatch(DstModelSlotNumber + 1);
                Workmodel.ModelInfoCache.modelMatch = (byte)(int)validMatch;
                Workmodel.SortOrder = newOrderNo;
                SanityCheckModel(Workmodel);
                ModelCache.Add(Workmodel.ModelSlotNumber, Workmodel);

                AddModelFile(Workmodel);
                retval = Workmodel.ModelSlotNumber;

                return Workmodel.ModelSlotNumber;
            }

            return retval;
        }

        public int CopyModelForTemplate(string NewModelName, int DstModelSlotNumber, Model SrcModel)
        {
            int retval = 0;

            if (ModelCache.Count > 0)
            {
                var Workmodel = CopyModelToModel(NewModelName, SrcModel);
                // Unlike the cache copies, a template takes the caller's slot number.
                Workmodel.ModelSlotNumber = DstModelSlotNumber;
                // When the source's Image holds its own Id, the template gets the default image
                // for its category instead of that reference.
                if (SrcModel.Image.Equals(SrcModel.Id))
                {
                    Workmodel.Image = Model.GetDefaultImageResource(Workmodel.Category);
                }
                string file = AddTemplateModel(Workmodel, Workmodel.Id);

                var desc = new TemplateDesc()
                {
                    IsDefault = false,
                    Filepath = file,
                    Name = Workmodel.Name,
                    Image = Workmodel.Image
                };

                // The descriptor's Token keys the template in TemplateCache and is also the value
                // returned.
                TemplateCacheInfo.Add(desc);
                TemplateCache.Add(desc.Token, Workmodel);

                retval = desc.Token;

            }

            return retval;
        }

        internal static int GetNewModelSlotNumber()
        {
            // Returns the smallest non-negative number that is not a key. The range 0 to Count
            // always holds a free value, because Count keys cannot cover Count+1 numbers. For
            // example, keys 0, 1 and 3 give 2.
            return Enumerable.Range(0, ModelCache.Count + 1).First(x => !ModelCache.ContainsKey(x));
        }
    }
}
