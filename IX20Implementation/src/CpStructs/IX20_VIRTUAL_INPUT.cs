/*
 * Converts a virtual switch record between 24 wire bytes, typed properties and JSON. The layout is
 * 2 bytes of condition id, 10 values of 2 bytes each, then the highest position and the mode at
 * one byte each. FromBytes reads in the order ToBytes writes, and Copy and Clone make an
 * independent instance through that round trip. Deserialize is the only place that applies the
 * 4096 mapping, and it applies it only to the values.
 */
using IXInterface;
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
    /// Virtual switch record, 24 bytes: the 16-bit condition id, 10 values as 16-bit numbers, the
    /// highest position and the mode.
    /// </summary>
    public class IX20_VIRTUAL_INPUT : ICPStruct, IVirtualInput
    {
        private DEVID conditionID;
        /// <summary>
        /// Held as int but 16 bits on the wire: ToBytes keeps the low 16 bits and FromBytes
        /// sign-extends. The array has no setter, so its 10 entries always match the fixed loops.
        /// </summary>
        private int[] _value = new int[10];
        private byte maxPos;
        private byte mode;

        public int NumBytes()
        {
            return 24;
        }

        public ICPStruct Copy()
        {
            IX20_VIRTUAL_INPUT tmp = new IX20_VIRTUAL_INPUT();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            for (int i = 0; i < 10; i++)
            {
                ret.AddRange(BitConverter.GetBytes((short)_value[i]));
            }
            ret.Add(maxPos);
            ret.Add(mode);
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int iter = start;
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, iter));
            iter += 2;
            for (int i = 0; i < 10; i++)
            {
                _value[i] = BitConverter.ToInt16(bytes, iter);
                iter += 2;
            }
            maxPos = bytes[iter++];
            mode = bytes[iter++];
            // Returns start + 24, the index just after the mode byte.
            return iter;
        }

        public IVirtualInput Clone() { return (IVirtualInput)Copy(); }

        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public int[] Value { get { return _value; } }
        public uint MaxPos { get { return maxPos; } set { maxPos = (byte)value; } }
        public uint Mode { get { return mode; } set { mode = (byte)value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            JArray array = (JArray)obj["Value"];
            if (array != null)
            {
                for (int i = 0; i < Math.Min(array.Count, _value.Length); ++i)
                {
                    int val = array[i].GetIntVal(_value[i]);
                    // Each value is cut to 16 bits before ServoRangeMap.To4096. MaxPos and Mode
                    // below are taken unconverted.
                    _value[i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                }
            }
            MaxPos = obj["MaxPos"].GetUIntVal(MaxPos);
            Mode = obj["Mode"].GetUIntVal(Mode);
        }
    }
}
