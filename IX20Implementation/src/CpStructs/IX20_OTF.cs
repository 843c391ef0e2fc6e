/*
 * Holds one on-the-fly adjustment, a condition id with a min and a max value. It converts to and
 * from a 6-byte image and is filled from JSON.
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
    /// On-the-fly adjustment record, 6 bytes: the 16-bit condition id, then min and max.
    /// </summary>
    public class IX20_OTF : ICPStruct, IOtf
    {
        private DEVID conditionId;
        private short min;
        private short max;

        public int NumBytes()
        {
            return 6;
        }

        public ICPStruct Copy()
        {
            // Copying through the byte image gives a record that is independent of this one.
            IX20_OTF rval = new IX20_OTF();
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> rval = new List<byte>();
            // The condition id is written first as its DevIdMap number cut to 16 bits, then min
            // and max in the host's byte order.
            rval.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionId)));
            rval.AddRange(BitConverter.GetBytes(min));
            rval.AddRange(BitConverter.GetBytes(max));
            return rval.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int idx = start;
            conditionId = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            min = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            max = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            // Returns start + 6.
            return idx;
        }

        public IOtf Clone()
        {
            return (IOtf)Copy();
        }

        public DEVID ConditionId { get { return conditionId; } set { conditionId = value; } }
        /// <summary>
        /// The setters truncate to 16 bits, so 40000 becomes -25536.
        /// </summary>
        public int Min { get { return min; } set { min = (short)value; } }
        public int Max { get { return max; } set { max = (short)value; } }

        /// <summary>
        /// convert4096 is not used, so Min and Max load as given even when the parent mix remaps
        /// its rates.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            Min = obj["Min"].GetIntVal(Min);
            Max = obj["Max"].GetIntVal(Max);
        }
    }
}
