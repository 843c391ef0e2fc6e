/*
 * Wraps a single source device id as a one-byte block, with Copy and Clone rebuilding it from that
 * byte and Deserialize reading it from the "SourceId" JSON key.
 */
using System.Collections.Generic;
using System.Linq;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_SPECIAL_DATA : ICPStruct, ISpecialData
    {
        private DEVID sourceID;

        //1
        public int NumBytes()
        {
            return 1;
        }

        public ICPStruct Copy()
        {
            var newObj = new IX12_SPECIAL_DATA();
            newObj.FromBytes(ToBytes(), 0);
            return newObj;
        }

        public byte[] ToBytes()
        {
            List<byte> block = new List<byte>();
            byte[] arr = null;

            block.Add((byte)DevIdMap.DevId2Int(sourceID));
            arr = block.ToArray();
            return arr;
        }

        /// <summary>
        /// Reads the one byte at start and returns start + 1.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int s = start;
            sourceID = DevIdMap.Int2DevId(bytes[s++]);
            return s;
        }

        public ISpecialData Clone()
        {
            return Copy() as ISpecialData;
        }

        public DEVID SourceId { get => sourceID; set => sourceID = value; }

        /// <summary>
        /// convert4096 has nothing to scale here, since the only field is a device id.
        /// </summary>
        public new void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;

            SourceId = JUtils.GetDevId(obj["SourceId"], SourceId);
        }
    }
}
