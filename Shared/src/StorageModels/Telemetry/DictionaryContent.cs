/*
 * Wraps a dictionary from int keys to strings. The field has no initializer, so the null check in
 * the constructor always passes, and every new instance starts with keys 1 through 12 mapped to
 * empty strings.
 */
using System.Collections.Generic;

namespace Shared.StorageModels.Telemetry
{
    public class DictionaryContent
    {
        public Dictionary<int, string> IContentDict;

        public DictionaryContent()
        {
            if (IContentDict == null)
            {
                IContentDict = (new Dictionary<int, string>
                {
                    {1,""},
                    {2,""},
                    {3,""},
                    {4,""},
                    {5,""},
                    {6,""},
                    {7,""},
                    {8,""},
                    {9,""},
                    {10,""},
                    {11,""},
                    {12,""}
                });
            }
        }
    }
}
