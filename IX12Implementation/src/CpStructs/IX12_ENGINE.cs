/*
 * Holds one engine settings block and converts it between a fixed 32-byte record, the JSON model
 * and the IEngine properties. ToBytes and FromBytes use the same field order. The two servo values
 * are scaled down with ServoRangeMap.To2048 on the way out and back up with To4096 on the way in,
 * so the fields hold the 4096 scale. Copy and Clone reuse that byte round trip, and Deserialize
 * changes only the properties whose JSON keys are present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Shared;
using IXInterface;
using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IX12Implementation.CpStructs
{
    public class IX12_ENGINE : ICPStruct, IEngine
    {
        DEVID trimID;
        DEVID analogID;
        Int16 startHold;
        Int16 trimValue;
        Int16 spare16;
        UInt32 spare32_b;
        string nameShort = String.Empty;
        string nameLong = String.Empty;

        public int NumBytes()
        {
            // Matches what ToBytes writes: two device ID bytes, three 2-byte fields, a 4-byte
            // spare, then 4 and 16 name bytes.
            return 32;
        }

        public ICPStruct Copy()
        {
            IX12_ENGINE cs = new IX12_ENGINE();
            // The copy is rebuilt from ToBytes output, so it holds the values as they come back
            // through To2048 and To4096, and it shares nothing with this instance.
            cs.FromBytes(this.ToBytes(), 0);
            return cs;
        }

        public Byte[] ToBytes()
        {
            List<Byte> lb = new List<Byte>() { (Byte)DevIdMap.DevId2Int(trimID), (Byte)DevIdMap.DevId2Int(analogID) };
            lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(startHold)));
            lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(trimValue)));
            lb.AddRange(BitConverter.GetBytes(spare16));
            lb.AddRange(BitConverter.GetBytes(spare32_b));
            lb.AddRange(CpSupportUtils.StringToBytes(nameShort, 4));
            lb.AddRange(CpSupportUtils.StringToBytes(nameLong, 16));
            return lb.ToArray();
        }

        public int FromBytes(Byte[] bytes, int start)
        {
            int cnt = 0;
            int idx = start;
            // Reads in the order ToBytes writes. At least 32 bytes must follow start. The returned
            // index is start + 32, so records can be read back to back.
            trimID = DevIdMap.Int2DevId(bytes[idx++]);
            analogID = DevIdMap.Int2DevId(bytes[idx++]);
            startHold = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx)); idx += 2;
            trimValue = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx)); idx += 2;
            spare16 = BitConverter.ToInt16(bytes, idx); idx += 2;
            spare32_b = BitConverter.ToUInt32(bytes, idx); idx += 4;
            char[] c = new char[4];
            for (cnt = 0; cnt < 4; cnt++)
            {
                c[cnt] = (char)bytes[idx];
                idx++;
            }
            // Every NUL is dropped, not only trailing padding: bytes 'A','B',0,0 give "AB". Each
            // byte becomes one char.
            nameShort = new string(c.Where((char c1) => c1 != '\0').ToArray());
            c = new char[16];
            for (cnt = 0; cnt < 16; cnt++)
            {
                c[cnt] = (char)bytes[idx];
                idx++;
            }
            nameLong = new string(c.Where((char c1) => c1 != '\0').ToArray());
            return idx;
        }

        public IEngine Clone()
        {
            return Copy() as IEngine;
        }

        public DEVID TrimId { get => trimID; set => trimID = value; }
        public DEVID AnalogId { get => analogID; set => analogID = value; }
        /// <summary>
        /// The cast keeps only the low 16 bits, so 40000 is stored as -25536.
        /// </summary>
        public int StartHold { get => startHold; set => startHold = (Int16)value; }
        public int TrimValue { get => trimValue; set => trimValue = (Int16)value; }
        public string NameShort { get => nameShort; set => nameShort = value; }
        public string NameLong { get => nameLong; set => nameLong = value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            TrimId = JUtils.GetDevId(obj["TrimId"], TrimId);
            AnalogId = JUtils.GetDevId(obj["AnalogId"], AnalogId);
            int ival = JUtils.GetIntVal(obj["StartHold"], StartHold);
            // Only a value present in the JSON is scaled. When the key is missing, ival is the
            // current StartHold, which is already in 4096 scale, and scaling it again would change
            // it.
            StartHold = convert4096 && obj["StartHold"] != null ? ServoRangeMap.To4096((Int16)ival) : ival;
            ival = JUtils.GetIntVal(obj["TrimValue"], TrimValue);
            TrimValue = convert4096 && obj["TrimValue"] != null ? ServoRangeMap.To4096((Int16)ival) : ival;
            NameShort = JUtils.GetString(obj["NameShort"], NameShort);
            NameLong = JUtils.GetString(obj["NameLong"], NameLong);
        }
    }
}
