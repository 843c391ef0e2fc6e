/*
 * Keeps user-given long and short names for three groups of switches, each in a dictionary keyed
 * by switch number. Copy builds a deep copy: each dictionary is rebuilt and each NameInfo entry is
 * duplicated, so editing names in the copy does not change the original's entries.
 */
using System.Collections.Generic;

namespace Shared.StorageModels
{
    public class CustomSwitchNames 
    {
        public class NameInfo
        {
            public string LongName { get; set; } = string.Empty;
            public string ShortName { get; set; } = string.Empty;

            public NameInfo Copy()
            {
                return new NameInfo
                    {
                        LongName = LongName,
                        ShortName = ShortName
                    };
            }
        }

        /// <summary>
        /// A null dictionary, or a null NameInfo value inside one, makes this throw a
        /// NullReferenceException.
        /// </summary>
        public CustomSwitchNames Copy()
        {
            return new CustomSwitchNames
                {
                    ComboSwitchNames = CloneNameDictionary(ComboSwitchNames),
                    LogicalSwitchNames = CloneNameDictionary(LogicalSwitchNames),
                    VirtualSwitchNames = CloneNameDictionary(VirtualSwitchNames),
                };
        }

        protected Dictionary<int, CustomSwitchNames.NameInfo> CloneNameDictionary(Dictionary<int, CustomSwitchNames.NameInfo> original)
        {
            // Reusing the original comparer keeps key lookups behaving the same in the clone, and
            // presizing to Count avoids regrowth while filling.
            var newDict = new Dictionary<int, CustomSwitchNames.NameInfo>(original.Count, original.Comparer);
            foreach (var kvp in original)
                newDict.Add(kvp.Key, kvp.Value.Copy());
            return newDict;
        }

        public Dictionary<int, CustomSwitchNames.NameInfo> ComboSwitchNames { get; set; } = new Dictionary<int, NameInfo>();
        public Dictionary<int, CustomSwitchNames.NameInfo> LogicalSwitchNames { get; set; } = new Dictionary<int, NameInfo>();
        public Dictionary<int, CustomSwitchNames.NameInfo> VirtualSwitchNames { get; set; } = new Dictionary<int, NameInfo>();
    }
}
