/*
 * Holds the stored category setup under a fixed storage Id: the favorite entries, the category
 * list and the current filter. The constructor fills every collection and sets the filter to
 * CAT_ALL. Copy builds a separate instance whose lists and CategoryInfo objects are new, so
 * editing the copy leaves the source unchanged.
 */
using Obderex.Toolbox.StorageInterfaces;
using System.Collections.Generic;

namespace ModelLib
{
    public class CategoryConfiguration : IStorable
    {
        public static string TAG = "CATCFG";

        //Magic values for the categories
        public const int CAT_ALL = -1;
        public const int CAT_FAVORITES = -2;

        public string Id { get; set; }

        public bool IsDeleted { get; set; }

        public System.Collections.Generic.List<string> Favorites { get; set; }

        public System.Collections.Generic.List<CategoryInfo> Categories { get; set; }

        /// <summary>
        /// This is a public field, not a property, and Copy calls Copy on it with no null check, so
        /// it must stay non-null.
        /// </summary>
        public CategoryInfo FilteredCategory;
        public int FilteredSubcategory;


        public CategoryConfiguration()
        {
            Id = CategoryConfiguration.TAG;
            IsDeleted = false;
            Favorites = new List<string>();
            Categories = new List<CategoryInfo>();
            FilteredCategory = new CategoryInfo(CAT_ALL); //Default the filter to be 'all'
            FilteredSubcategory = CAT_ALL;
        }

        /// <summary>
        /// Create a copy of the current instance (no references)
        /// </summary>
        /// <returns>A copy of current object with no references.</returns>
        public CategoryConfiguration Copy()
        {
            // The object initializer runs the constructor first, so its default lists and filter
            // are created and then replaced. A null Categories becomes an empty list, and a null
            // Favorites does too through DuplicateStringList.
            return new CategoryConfiguration()
            {
                Id = this.Id,
                IsDeleted = this.IsDeleted,
                Favorites = this.DuplicateStringList(Favorites),
                Categories = this.Categories == null ? new List<CategoryInfo>() : this.Categories.ConvertAll(c => c.Copy()),
                FilteredCategory = this.FilteredCategory.Copy(),
                FilteredSubcategory = this.FilteredSubcategory
            };
        }

        /// <summary>
        /// Returns a new list holding the same string references, which is enough because strings
        /// are immutable. A null input gives an empty list, not null.
        /// </summary>
        private List<string> DuplicateStringList(List<string> list)
        {
            List<string> localList = new List<string>();
            if (list != null)
            {
                foreach (string entry in list)
                    localList.Add(entry);
            }
            return localList;
        }
    }
}
