/*
 * Holds one multirotor channel set: twenty source ids and a trim flag. They are packed into 41
 * bytes and filled from JSON by position, and Copy round-trips through that image.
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
    /// Multirotor channel set, 41 bytes: 20 source ids as 16-bit numbers and the trim flag byte.
    /// </summary>
    public class IX20_MULTICHAN : ICPStruct, IMultiChan
    {
        /// <summary>
        /// The array is fixed at 20 entries. SourceId returns this array itself, so callers assign
        /// ids in place.
        /// </summary>
        private DEVID[] sourceID = new DEVID[20];
        private byte trimActive;

        public int NumBytes() { return 41; }

        public ICPStruct Copy()
        {
            IX20_MULTICHAN rval = new IX20_MULTICHAN();
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            for (int i = 0; i < 20; i++)
            {
                // Each id goes out as its DevIdMap number, keeping only the low 16 bits.
                o.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(sourceID[i])));
            }
            o.Add(trimActive);
            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            for (int i = 0; i < 20; i++)
            {
                sourceID[i] = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx));
                idx += 2;
            }
            trimActive = bytes[idx++];
            // That is 20 * 2 + 1 bytes, so this returns start + 41.
            return idx;
        }

        public IMultiChan Clone()
        {
            return (IMultiChan)Copy();
        }

        public DEVID[] SourceId { get { return sourceID; } }
        /// <summary>
        /// The setter keeps only the low byte, so 256 is stored as 0.
        /// </summary>
        public uint TrimActive { get { return trimActive; } set { trimActive = (byte)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            JArray nArr = (JArray)obj["SourceId"];
            if (nArr != null)
            {
                // A shorter JSON array changes only its first ids, and entries past 20 are
                // ignored. A value under the key that is not an array fails the cast.
                for (int i = 0; i < Math.Min(nArr.Count, sourceID.Length); i++)
                {
                    sourceID[i] = nArr[i].GetDevId(sourceID[i]);
                }
            }
            TrimActive = obj["TrimActive"].GetUIntVal(TrimActive);
        }
    }
}
