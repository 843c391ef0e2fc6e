/*
 * Stores one special input's source id and converts it to and from a 2-byte block, copies it
 * through that byte form, or fills it from JSON.
 */
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Special input record, 2 bytes: the 16-bit source id.
    /// </summary>
    public class IX20_SPECIAL_DATA : ICPStruct, ISpecialData
    {
        private DEVID sourceID;

        public int NumBytes()
        {
            return 2;
        }

        public ICPStruct Copy()
        {
            var newObj = new IX20_SPECIAL_DATA();
            newObj.FromBytes(ToBytes(), 0);
            return newObj;
        }

        public byte[] ToBytes()
        {
            // The DEVID is narrowed to 16 bits and written in BitConverter's host byte order.
            return BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(sourceID));
        }

        public int FromBytes(byte[] bytes, int start)
        {
            sourceID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, start));
            // Returns the index past the two bytes so a caller can go on reading the next record.
            return start + 2;
        }

        public ISpecialData Clone()
        {
            return Copy() as ISpecialData;
        }

        public DEVID SourceId { get => sourceID; set => sourceID = value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            SourceId = obj["SourceId"].GetDevId(SourceId);
        }
    }
}
