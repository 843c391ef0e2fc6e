/*
 * Holds one engine entry of the multi-engine record and converts it between the 28-byte image,
 * typed properties and a JSON token. ToBytes and FromBytes lay the fields out in the same order:
 * trim id at 0, analog id at 2, start hold at 4, trim value at 6, short name at 8 and long name at
 * 12. Copy and Clone build a new instance from that image, so the copy shares no state with the
 * source.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// One engine of the multi-engine record, 28 bytes: two 16-bit ids, start hold and trim value
    /// as 16-bit numbers, a 4-byte short and a 16-byte long name.
    /// </summary>
    public class IX20_ENGINE : ICPStruct, IEngine
    {
        private DEVID trimID;
        private DEVID analogID;
        private short startHold;
        private short trimValue;
        /// <summary>
        /// Both names start empty, so a fresh engine never returns null for them.
        /// </summary>
        private string nameShort = string.Empty;
        private string nameLong = string.Empty;

        public int NumBytes()
        {
            return 28;
        }

        public ICPStruct Copy()
        {
            IX20_ENGINE cs = new IX20_ENGINE();
            cs.FromBytes(ToBytes(), 0);
            return cs;
        }

        public byte[] ToBytes()
        {
            List<byte> lb = new List<byte>();
            lb.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(trimID)));
            lb.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(analogID)));
            lb.AddRange(BitConverter.GetBytes(startHold));
            lb.AddRange(BitConverter.GetBytes(trimValue));
            lb.AddRange(CpSupportUtils.StringToBytes(nameShort, 4));
            lb.AddRange(CpSupportUtils.StringToBytes(nameLong, 16));
            return lb.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            trimID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            analogID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            startHold = BitConverter.ToInt16(bytes, idx); idx += 2;
            trimValue = BitConverter.ToInt16(bytes, idx); idx += 2;
            // Each byte becomes one char and every zero byte is dropped, wherever it lies, so a
            // zero-padded name comes back at its real length; e.g. bytes 'E', '1', 0, 0 give "E1".
            nameShort = new string(bytes.Skip(idx).Take(4).Select(b => (char)b).Where(c => c > '\0').ToArray());
            // The offset advances by the full field width whatever the name length, keeping the
            // long name and the returned end offset in place.
            idx += 4;
            nameLong = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            return idx;
        }

        public IEngine Clone()
        {
            return (IEngine)Copy();
        }

        public DEVID TrimId { get { return trimID; } set { trimID = value; } }
        public DEVID AnalogId { get { return analogID; } set { analogID = value; } }
        public int StartHold { get { return startHold; } set { startHold = (short)value; } }
        public int TrimValue { get { return trimValue; } set { trimValue = (short)value; } }
        public string NameShort { get { return nameShort; } set { nameShort = value; } }
        public string NameLong { get { return nameLong; } set { nameLong = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            // A null token leaves the engine unchanged; a missing key keeps the current value,
            // which is the fallback passed in.
            if (obj == null)
            {
                return;
            }
            TrimId = obj["TrimId"].GetDevId(TrimId);
            AnalogId = obj["AnalogId"].GetDevId(AnalogId);
            int val = obj["StartHold"].GetIntVal(StartHold);
            // StartHold and TrimValue get the 4096 conversion only when their keys are present;
            // the ids and names are copied without conversion.
            StartHold = convert4096 && obj["StartHold"] != null ? ServoRangeMap.To4096((short)val) : val;
            val = obj["TrimValue"].GetIntVal(TrimValue);
            TrimValue = convert4096 && obj["TrimValue"] != null ? ServoRangeMap.To4096((short)val) : val;
            NameShort = obj["NameShort"].GetString(NameShort);
            NameLong = obj["NameLong"].GetString(NameLong);
        }
    }
}
