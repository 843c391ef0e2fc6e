/*
 * Encodes a condition id and a signed min and max as a 10-byte record of five 16-bit values. The
 * last two are spare values, kept only so that bytes read in are written back unchanged. Copy and
 * Clone make a new instance by writing and rereading these bytes. Deserialize sets only the id,
 * min and max from JSON.
 */
using IXInterface.CPComms;
using IXInterface.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXInterface.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_OTF : ICPStruct, IOtf
    {
        private DEVID conditionId;
        Int16 min;
        Int16 max;
        Int16 spare16_1;
        Int16 spare16_2;

        public int NumBytes()
        {
            return 10;
        }

        public ICPStruct Copy()
        {
            IX12_OTF rval = new IX12_OTF();
            rval.FromBytes(this.ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<Byte> rval = new List<byte>();
            // The device id takes two bytes here, so DevIdMap values above 65535 keep only their
            // low 16 bits.
            rval.AddRange(BitConverter.GetBytes((UInt16)DevIdMap.DevId2Int(conditionId)));
            rval.AddRange(BitConverter.GetBytes(min));
            rval.AddRange(BitConverter.GetBytes(max));
            rval.AddRange(BitConverter.GetBytes(spare16_1));
            rval.AddRange(BitConverter.GetBytes(spare16_2));
            return rval.ToArray();
        }

        /// <summary>
        /// Consumes 10 bytes from start and returns start + 10 for the caller to continue from.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            Int32 idx = start;

            conditionId = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            min = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            max = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            spare16_1 = BitConverter.ToInt16(bytes, idx);
            idx += 2;
            spare16_2 = BitConverter.ToInt16(bytes, idx);
            idx += 2;

            return idx;
        }

        public IOtf Clone()
        {
            return (IOtf)Copy();
        }

        public DEVID ConditionId
        {
            get { return conditionId; }
            set { conditionId = value; }
        }

        public int Min
        {
            get { return min; }
            // The value is narrowed to Int16, so setting 40000 stores -25536.
            set { min = (Int16)value; }
        }

        public int Max
        {
            get { return max; }
            set { max = (Int16)value; }
        }

        /// <summary>
        /// A null token is ignored, and missing keys keep their current values.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
                return;

            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
            Min = JUtils.GetIntVal(obj["Min"], Min);
            Max = JUtils.GetIntVal(obj["Max"], Max);
        }
    }
}
