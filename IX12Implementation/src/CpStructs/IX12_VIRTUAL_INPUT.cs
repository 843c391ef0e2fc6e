/*
 * Converts a virtual input between its 24-byte image, JSON and the int array exposed through
 * Value. Values are stored as ServoRangeMap.To4096 results. FromBytes applies To4096 to each
 * 16-bit word and ToBytes applies To2048 before writing, so the two must remain a matched pair.
 * Copy builds the clone by writing this record out and reading it back.
 */
using System.Collections.Generic;
using IXInterface;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    /// <summary>
    /// Virtual input record, 24 bytes: condition id, max position, mode, a spare, then 10 values in
    /// the 2048 range.
    /// </summary>
    public class IX12_VIRTUAL_INPUT : IXInterface.CPComms.ICPStruct, IXInterface.Model.IVirtualInput {

        private IXInterface.Constants.DEVID conditionID;
        private byte maxPos;
        private byte mode;
        private byte spare8;

        /// <summary>
        /// 4 + 10×2 = 24.
        /// </summary>
        public int NumBytes()
        {
            return 24;
        }

        public IXInterface.CPComms.ICPStruct Copy()
        {
            IX12_VIRTUAL_INPUT tmp = new IX12_VIRTUAL_INPUT();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            int i;
            List<byte> ret = new List<byte>();

            // Header order is the mapped condition id cut to one byte, then max position, then
            // mode, then the spare byte, so its content survives a round trip.
            ret.Add((byte)DevIdMap.DevId2Int(conditionID));
            ret.Add(maxPos);
            ret.Add(mode);
            ret.Add(spare8);
            for (i = 0; i < 10; i++)
            {
                // Each value is cut to 16 bits with (short) before conversion, and the result is
                // written as two bytes in host order.
                ret.AddRange(System.BitConverter.GetBytes(ServoRangeMap.To2048((short)_value[i])));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Reads 24 bytes from start and returns start + 24.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i;
            int iter = start;

            conditionID = DevIdMap.Int2DevId(bytes[iter]);
            iter++;
            maxPos = bytes[iter];
            iter++;
            mode = bytes[iter];
            iter++;
            spare8 = bytes[iter];
            iter++;
            for (i = 0; i < 10; i++)
            {
                _value[i] = ServoRangeMap.To4096(System.BitConverter.ToInt16(bytes, iter));
                iter += 2;
            }

            return iter;
        }

        public IXInterface.Model.IVirtualInput Clone() { return (IXInterface.Model.IVirtualInput)Copy(); }
        public IXInterface.Constants.DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public int[] Value { get { return _value; } set { _value = value; } }
        /// <summary>
        /// Setters keep only the low byte, e.g. 300 becomes 44.
        /// </summary>
        public uint MaxPos { get { return (uint)maxPos; } set { maxPos = (byte)value; } }
        public uint Mode { get { return (uint)mode; } set { mode = (byte)value; } }

        /// <summary>
        /// Missing keys keep current values; only Value entries are scaled when convert4096 is set.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // Each key passes its current value as the fallback.
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);

            JArray array = (JArray)obj["Value"];
            if (array != null)
            {
                // Only the overlap is read. For example, 12 JSON entries fill all 10 slots and
                // drop the last 2, while 3 entries replace slots 0-2 and leave 3-9 as they were.
                int len = System.Math.Min(array.Count, Value.Length);
                for (int i = 0; i < len; ++i)
                {
                    int val = array[i].GetIntVal(Value[i]);
                    // With convert4096 set, the JSON value is cut to 16 bits and mapped through
                    // To4096, the same mapping FromBytes applies; otherwise it is stored as given.
                    Value[i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                }
            }

            MaxPos = obj["MaxPos"].GetUIntVal(MaxPos);
            Mode = obj["Mode"].GetUIntVal(Mode);
        }

        /// <summary>
        /// Ten slots, the count both byte loops assume.
        /// </summary>
        private int[] _value = new int[10];
    }
}
