/*
 * Holds a numbered category with a name and its subcategories; Copy builds a new list of copied
 * entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ModelLib
{
    public class CategoryInfo
    {
        public int CatId;
        public string Name;
        public List<SubcategoryInfo> SubCategories;

        public CategoryInfo(int catId)
        {
            CatId = catId;
            Name = string.Empty;
            SubCategories = new List<SubcategoryInfo>();
        }

        public CategoryInfo Copy()
        {
            var c = new CategoryInfo(CatId);
            c.Name = Name;
            // A new list with copied entries keeps changes to the copy away from the source's
            // subcategories.
            c.SubCategories = new List<SubcategoryInfo>();
            foreach (var sub in SubCategories)
                c.SubCategories.Add(sub.Copy());
            return c;
        }
    }
}
