/*
 * Holds one cyclic mix record and moves it between a fixed binary layout, JSON and typed
 * properties. ToBytes writes six rates, the position mask, the condition id, a 16-byte name and
 * six OTF sub-records in that order. FromBytes reads them back in the same order and passes the
 * running offset from one OTF record to the next. Copy and Clone build an independent instance by
 * serializing and parsing again, so they stay correct only while the two byte methods agree.
 * Deserialize overwrites fields in place from a JSON token.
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
    /// Heli cyclic-to-throttle mix record, 68 bytes: six rates, the position mask and the
    /// condition id, all 16-bit, a 16-byte mix name and the six OTF records.
    /// </summary>
    public class IX20_MIX_CYCLIC : ICPStruct, IMixCyclic
    {
        /// <summary>
        /// Indexes 0–5 run high/low aileron, high/low elevator, high/low rudder. The Rate
        /// properties and the key list in Deserialize rely on the same order, so all three must
        /// change together.
        /// </summary>
        private short[] rate = new short[6];
        private ushort activePositions;
        private DEVID conditionID;
        private string mixName = string.Empty;
        private IX20_OTF[] otf = { new IX20_OTF(), new IX20_OTF(), new IX20_OTF(), new IX20_OTF(), new IX20_OTF(), new IX20_OTF() };

        public int NumBytes()
        {
            // Fixed rather than computed. The fields before the OTF records take 12 + 2 + 2 + 16 =
            // 32 bytes, so the six OTF records must fill the other 36 for ToBytes output to have
            // this length.
            return 68;
        }

        public ICPStruct Copy()
        {
            // Because the copy is parsed from bytes into its own OTF instances, it shares no
            // sub-records with this one.
            IX20_MIX_CYCLIC rval = new IX20_MIX_CYCLIC();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            for (int i = 0; i < 6; i++)
            {
                ret.AddRange(BitConverter.GetBytes(rate[i]));
            }
            ret.AddRange(BitConverter.GetBytes(activePositions));
            // Only the low 16 bits of the mapped condition value fit in the record. FromBytes maps
            // them back with Int2DevId.
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            ret.AddRange(CpSupportUtils.StringToBytes(mixName, 16));
            for (int i = 0; i < 6; i++)
            {
                ret.AddRange(otf[i].ToBytes());
            }
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Offsets from start are: rates at 0–11, mask at 12, condition at 14, name at 16–31
            // and OTF records from 32. The returned offset points just past the last OTF record.
            int idx = start;
            for (int i = 0; i < 6; i++)
            {
                rate[i] = BitConverter.ToInt16(bytes, idx);
                idx += 2;
            }
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            // Each of up to 16 bytes becomes the char with the same code, and every zero byte is
            // dropped instead of ending the name. For example, bytes A, B, 0, C give "ABC". A
            // short array yields a shorter name rather than throwing.
            mixName = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            for (int i = 0; i < 6; i++)
            {
                idx = otf[i].FromBytes(bytes, idx);
            }
            return idx;
        }

        public IMixCyclic Clone()
        {
            return (IMixCyclic)Copy();
        }

        /// <summary>
        /// In the default unchecked context a setter keeps only the low 16 bits, so 40000 is stored
        /// as -25536.
        /// </summary>
        public int RateHighAilThr { get { return rate[0]; } set { rate[0] = (short)value; } }
        public int RateLowAilThr { get { return rate[1]; } set { rate[1] = (short)value; } }
        public int RateHighEleThr { get { return rate[2]; } set { rate[2] = (short)value; } }
        public int RateLowEleThr { get { return rate[3]; } set { rate[3] = (short)value; } }
        public int RateHighRudThr { get { return rate[4]; } set { rate[4] = (short)value; } }
        public int RateLowRudThr { get { return rate[5]; } set { rate[5] = (short)value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public string MixName { get { return mixName; } set { mixName = value; } }
        /// <summary>
        /// The cast means only an IX20_OTF can be assigned. Any other IOtf implementation throws
        /// InvalidCastException.
        /// </summary>
        public IOtf OtfHighAilThrFuture { get { return otf[0]; } set { otf[0] = (IX20_OTF)value; } }
        public IOtf OtfLowAilThrFuture { get { return otf[1]; } set { otf[1] = (IX20_OTF)value; } }
        public IOtf OtfHighEleThrFuture { get { return otf[2]; } set { otf[2] = (IX20_OTF)value; } }
        public IOtf OtfLowEleThrFuture { get { return otf[3]; } set { otf[3] = (IX20_OTF)value; } }
        public IOtf OtfHighRudThrFuture { get { return otf[4]; } set { otf[4] = (IX20_OTF)value; } }
        public IOtf OtfLowRudThrFuture { get { return otf[5]; } set { otf[5] = (IX20_OTF)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            string[] rates = { "RateHighAilThr", "RateLowAilThr", "RateHighEleThr", "RateLowEleThr", "RateHighRudThr", "RateLowRudThr" };
            for (int i = 0; i < 6; i++)
            {
                // To4096 runs only when the key is present, so an absent rate is never converted.
                // The value is cut to 16 bits before conversion.
                int temp = obj[rates[i]].GetIntVal(rate[i]);
                rate[i] = convert4096 && obj[rates[i]] != null ? ServoRangeMap.To4096((short)temp) : (short)temp;
            }
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            MixName = obj["MixName"].GetString(MixName);
            string[] otfs = { "OtfHighAilThrFuture", "OtfLowAilThrFuture", "OtfHighEleThrFuture", "OtfLowEleThrFuture", "OtfHighRudThrFuture", "OtfLowRudThrFuture" };
            for (int i = 0; i < 6; i++)
            {
                otf[i].Deserialize(obj[otfs[i]], convert4096);
            }
        }
    }
}
