/*
 * Loads up to ten names and ten numbers from the JSON arrays fmName and fmVox into fixed-size
 * arrays. Serialize returns {}.
 */
using Shared;
using Newtonsoft.Json.Linq;

namespace ModelLib.NSPM
{
    public class STRU_FMNAMES
    {
        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            JArray arr = (JArray)obj["fmName"];
            if (arr != null)
            {
                // Copies only min(JSON count, 10) slots. A 12-entry array fills all ten and drops
                // two; a 3-entry array leaves slots 3 to 9 as they were.
                int min = System.Math.Min(arr.Count, fmName.Length);
                for (int i = 0; i < min; i++)
                    fmName[i] = arr[i].GetString(fmName[i]);
            }

            arr = (JArray)obj["fmVox"];
            if (arr != null)
            {
                int min = System.Math.Min(arr.Count, fmVox.Length);
                for (int i = 0; i < min; i++)
                    fmVox[i] = arr[i].GetUIntVal(fmVox[i]);
            }
        }

        public string[] fmName = new string[10];
        public uint[] fmVox = new uint[10];
    }
}
