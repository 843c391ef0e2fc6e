/*
 * Holds 20 one-byte device IDs followed by a 32-bit trim value (20 + 4 = 24 bytes), and converts
 * them to and from that byte form and a JSON token. Copy and Clone rebuild through the byte form,
 * so the copy owns a new array.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IXInterface.CPComms;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;
using IXInterface;
using IXInterface.Model;

namespace IX12Implementation.CpStructs
{
    public class IX12_MULTICHAN : ICPStruct, IMultiChan
    {
        public int NumBytes() { return 24; }

        /// <summary>
        /// ToBytes and FromBytes fix this at 20 entries, so an array assigned through SourceId
        /// needs at least 20 elements or ToBytes throws.
        /// </summary>
        DEVID[] sourceID = new DEVID[20];

        private uint trimActive;

        public ICPStruct Copy()
        {
            IX12_MULTICHAN c = new IX12_MULTICHAN();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();

            for (int i = 0; i < 20; i++)
            {
                o.Add((byte)DevIdMap.DevId2Int(sourceID[i]));
            }
            o.AddRange(BitConverter.GetBytes(trimActive));

            return o.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {

            int o = start;
            for (int i = 0; i < 20; i++)
            {
                sourceID[i] = DevIdMap.Int2DevId(bytes[o]);
                o++;
            }
            trimActive = BitConverter.ToUInt32(bytes, o);
            o += 4;

            return o;
        }

        /// <summary>
        /// The getter hands out the live array, so a caller's element edits change this object
        /// directly.
        /// </summary>
        public DEVID[] SourceId
        {
            get { return sourceID; }
            set { sourceID = value; }
        }

        public uint TrimActive
        {
            get { return trimActive; }
            set { trimActive = value; }
        }
                
        public void Deserialize(JToken obj, bool convert4096 = true)
        {
            if (obj == null) return;
            JArray nArr = (JArray)obj["SourceId"];
            if (nArr != null)
            {
                // Only the first min(count, 20) entries are updated, and each one falls back to
                // its current ID. Positions past the end of the JSON array keep their values.
                for (int loop = 0; loop < Math.Min(nArr.Count, SourceId.Length); loop++)
                    SourceId[loop] = JUtils.GetDevId(nArr[loop], SourceId[loop]);
            }
            TrimActive = JUtils.GetUIntVal(obj["TrimActive"], TrimActive);
        }

        public IMultiChan Clone()
        {
            return (IMultiChan)Copy();
        }
    }
}
