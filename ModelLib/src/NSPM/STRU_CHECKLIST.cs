/*
 * Holds one checklist entry (an on/off byte, a text and three event ids) and fills it from JSON
 * keys that match the field names. Serialize returns {} without writing any of them.
 */
using Shared;
using Newtonsoft.Json.Linq;

namespace ModelLib.NSPM
{
    public class STRU_CHECKLIST
    {

        public byte enabled;
        public string text;
        public uint voxEvent_onEntry;
        public uint voxEvent_onCheck;
        public uint voxEvent_onClear;

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            enabled = (byte)obj["enabled"].GetUIntVal(enabled);
            // text is read as a string with no cast, and the three event ids keep the full uint
            // with no narrowing.
            text = obj["text"].GetString(text);
            voxEvent_onEntry = obj["voxEvent_onEntry"].GetUIntVal(voxEvent_onEntry);
            voxEvent_onCheck = obj["voxEvent_onCheck"].GetUIntVal(voxEvent_onCheck);
            voxEvent_onClear = obj["voxEvent_onClear"].GetUIntVal(voxEvent_onClear);
        }
    }
}
