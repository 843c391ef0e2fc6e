/*
 * Reads three status bytes and up to seven checklist entries from JSON, building each entry with
 * STRU_CHECKLIST.Deserialize. Serialize returns {}.
 */
using Shared;
using Newtonsoft.Json.Linq;

namespace ModelLib.NSPM
{
    public class STRU_PREFLIGHT
    {
        public const int PREFLIGHT_ITEM_INDEX = 7;

        public byte preflightMode;
        public byte RF;
        public byte preflightStatus;

        /// <summary>
        /// Only indices present in the JSON array get an object. With 4 entries, slots 4 to 6 keep
        /// their earlier value, which is null on a new instance.
        /// </summary>
        private STRU_CHECKLIST[] preflight = new STRU_CHECKLIST[PREFLIGHT_ITEM_INDEX];

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            preflightMode = (byte)obj["preflightMode"].GetUIntVal(preflightMode);
            RF = (byte)obj["RF"].GetUIntVal(RF);
            preflightStatus = (byte)obj["preflightStatus"].GetUIntVal(preflightStatus);

            JArray arr = (JArray)obj["preflight"];
            if (arr != null)
            {
                int min = System.Math.Min(arr.Count, preflight.Length);
                for (int i = 0; i < min; i++)
                {
                    // A new checklist object replaces any earlier one at that index instead of
                    // updating it.
                    preflight[i] = new STRU_CHECKLIST();
                    preflight[i].Deserialize(arr[i]);
                }
            }
        }
    }
}
