/*
 * Holds source, condition, trim and output device IDs, a spare byte, a tail-hold byte and five
 * per-bank percentages, and converts them between a 16-byte record, JSON and the object. Device
 * IDs pass through DevIdMap in both directions and take one byte each in the record. Copy
 * serializes this instance and reads the bytes back, so the OTF object, which neither format
 * carries, is fresh in the copy.
 */
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_GOV_GYRO : ICPStruct, IGovGyro
    {
        private DEVID sourceID;
        private DEVID conditionID;    // c.cond_id;
        private DEVID trimID;        // c.starg_trim;
        private byte spare_8;
        private int[] fpct = new int[5]; //NUM_CS_BANKS
        private byte normalTailhold;
        private DEVID outChan;
        private IX12_OTF otfId = new IX12_OTF();

        /// <summary>
        /// 16 = 3 device-ID bytes + 1 spare + 5 two-byte percentages + the tail-hold byte + the
        /// output device byte.
        /// </summary>
        public int NumBytes()
        {
            return 16;
        }

        public ICPStruct Copy()
        {
            var ret = new IX12_GOV_GYRO();
            ret.FromBytes(ToBytes(), 0);
            return ret;
        }

        public byte[] ToBytes()
        {
            var ret = new List<byte>();
            // DevId2Int's result is cast to byte, so only its low 8 bits are stored; FromBytes
            // maps that byte back with Int2DevId.
            ret.Add((byte)DevIdMap.DevId2Int(sourceID));
            ret.Add((byte)DevIdMap.DevId2Int(conditionID));
            ret.Add((byte)DevIdMap.DevId2Int(trimID));
            ret.Add(spare_8);
            for (var i = 0; i < 5; i++)
            {
                // Each percentage is narrowed to Int16 in BitConverter byte order; an int outside
                // -32768..32767 wraps, so 40000 becomes -25536. Fpct must hold at least 5 entries.
                ret.AddRange(BitConverter.GetBytes((Int16)fpct[i]));
            }
            ret.Add(normalTailhold);
            ret.Add((byte)DevIdMap.DevId2Int(outChan));
            return ret.ToArray();
        }

        /// <summary>
        /// Returns start + 16, the offset after the record; each Int16 read is sign-extended back
        /// into the int array.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            var offset = start;
            sourceID = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            conditionID = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            trimID = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            spare_8 = bytes[offset];
            offset++;
            for (var i = 0; i < 5; i++)
            {
                fpct[i] = BitConverter.ToInt16(bytes, offset);
                offset += 2;
            }
            normalTailhold = bytes[offset];
            offset++;
            outChan = DevIdMap.Int2DevId(bytes[offset]);
            offset++;
            return offset;
        }

        public IGovGyro Clone()
        {
            return Copy() as IGovGyro;
        }

        public DEVID SourceId
        {
            get { return sourceID; }
            set { sourceID = value; }

        }

        public DEVID ConditionId
        {
            get { return conditionID; }
            set { conditionID = value; }

        }

        public DEVID TrimId
        {
            get { return trimID; }
            set { trimID = value; }

        }

        [JsonIgnore]
        public IOtf Otf
        {
            get { return otfId; }
            set { otfId = value as IX12_OTF; }
        }

        public int[] Fpct
        {
            get { return fpct; }
            set { fpct = value; }
        }

        /// <summary>
        /// The setter keeps only the low byte, so 256 reads back as 0.
        /// </summary>
        public uint NormalTailhold
        {
            get { return normalTailhold; }
            set { normalTailhold = (byte)value; }
        }

        public DEVID OutChan
        {
            get { return outChan; }
            set { outChan = value; }
        }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            SourceId = obj["SourceId"].GetDevId(SourceId);
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            TrimId = obj["TrimId"].GetDevId(TrimId);

            // Fpct entries are overwritten in place up to min(JSON count, 5); a shorter array
            // leaves the trailing entries untouched and a non-array token fails the cast.
            JArray vals = (JArray)obj["Fpct"];
            if (vals != null)
            {
                var x = Math.Min(vals.Count, Fpct.Length);
                for (var i = 0; i < x; i++)
                {
                    Fpct[i] = vals[i].GetIntVal(Fpct[i]);
                }
            }

            NormalTailhold = obj["NormalTailhold"].GetUIntVal(NormalTailhold);
            OutChan = obj["OutChan"].GetDevId(OutChan);
        }
    }
}
