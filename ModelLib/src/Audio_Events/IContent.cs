/*
 * Holds one report item: its kind, its text and a volume that starts at -1. Copy gives a new item
 * with the same three values and a freshly built lookup map.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ModelLib.Audio_Events
{
    public class IContent
    {
        public WarningReportTypes type { get; set; }

        public string data { get; set; }

        public double Volume { get; set; } = -1;

        /// <summary>
        /// Kept out of JSON. Each new item gets keys 1 to 12 mapped to empty strings, and Copy does
        /// not carry entries over.
        /// </summary>
        [JsonIgnore]
        public Dictionary<int, string> dictValueStorage;
        public IContent()
        {
            type = WarningReportTypes.VOICE;
            data = "";
            if (dictValueStorage == null)
            {
                dictValueStorage = new Dictionary<int, string>()
                {
                    {1, "" },
                    {2, "" },
                    {3, "" },
                    {4, "" },
                    {5, "" },
                    {6, "" },
                    {7, "" },
                    {8, "" },
                    {9, "" },
                    {10, "" },
                    {11, "" },
                    {12, "" },

                };
            }
        }

        /// <summary>
        /// Copies type, data and volume. A null data throws here.
        /// </summary>
        public IContent Copy()
        {
            return new IContent() { type = this.type, data = new string(this.data.ToCharArray()), Volume = this.Volume };
        }
    }
}
