/*
 * Holds a heli governor or gyro setup and converts it between a 25-byte block, the IGovGyro view
 * and a JSON object. The block is three ids, five signed percents, the tail hold byte, the output
 * channel id and, last, the OTF record, which decodes itself and returns the final offset. Copy
 * round-trips through the bytes, so the copy owns its own OTF record and percent array.
 */
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Heli governor or gyro record, 25 bytes: three 16-bit ids, 5 percents as 16-bit numbers,
    /// the tail hold byte, the 16-bit output channel and the OTF record.
    /// </summary>
    public class IX20_GOV_GYRO : ICPStruct, IGovGyro
    {
        private DEVID sourceID;
        private DEVID conditionID;
        private DEVID trimID;
        private int[] fpct = new int[5];
        private byte normalTailhold;
        private DEVID outChan;
        private IX20_OTF otfId = new IX20_OTF();

        public int NumBytes()
        {
            return 25;
        }

        public ICPStruct Copy()
        {
            IX20_GOV_GYRO rval = new IX20_GOV_GYRO();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(sourceID)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(trimID)));
            for (int i = 0; i < 5; i++)
            {
                // Percents are kept as int but written as signed 16 bits, so 40000 comes back from
                // Copy as -25536.
                ret.AddRange(BitConverter.GetBytes((short)fpct[i]));
            }
            // This single byte puts the output channel id at an odd offset, start + 17, so the
            // 16-bit values after it are not aligned to 2 bytes.
            ret.Add(normalTailhold);
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(outChan)));
            ret.AddRange(otfId.ToBytes());
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            sourceID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            trimID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            for (int i = 0; i < 5; i++)
            {
                fpct[i] = BitConverter.ToInt16(bytes, idx);
                idx += 2;
            }
            normalTailhold = bytes[idx++];
            outChan = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            // 19 bytes come before the OTF record, which leaves 6 of the 25 for it.
            idx = otfId.FromBytes(bytes, idx);
            return idx;
        }

        public IGovGyro Clone()
        {
            return (IGovGyro)Copy();
        }

        public DEVID SourceId { get { return sourceID; } set { sourceID = value; } }
        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public DEVID TrimId { get { return trimID; } set { trimID = value; } }
        public int[] Fpct { get { return fpct; } }
        /// <summary>
        /// Only the low 8 bits are kept, so 260 is stored as 4.
        /// </summary>
        public uint NormalTailhold { get { return normalTailhold; } set { normalTailhold = (byte)value; } }
        public DEVID OutChan { get { return outChan; } set { outChan = value; } }
        /// <summary>
        /// The setter requires an IX20_OTF; any other IOtf throws InvalidCastException.
        /// </summary>
        public IOtf Otf { get { return otfId; } set { otfId = (IX20_OTF)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            SourceId = obj["SourceId"].GetDevId(SourceId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            TrimId = obj["TrimId"].GetDevId(TrimId);
            JArray vals = (JArray)obj["Fpct"];
            if (vals != null)
            {
                for (int i = 0; i < Math.Min(vals.Count, fpct.Length); i++)
                {
                    // Percents are not passed through ServoRangeMap, whatever convert4096 says;
                    // the flag reaches only the OTF record.
                    fpct[i] = vals[i].GetIntVal(fpct[i]);
                }
            }
            // Each getter receives the current value as its fallback for a missing key.
            NormalTailhold = obj["NormalTailhold"].GetUIntVal(NormalTailhold);
            OutChan = obj["OutChan"].GetDevId(OutChan);
            otfId.Deserialize(obj["Otf"], convert4096);
        }
    }
}
