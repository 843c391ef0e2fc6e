/*
 * Holds one logical switch and packs it into a 124-byte image: two input switch ids, a 10 by 10
 * output table and ten positions. It is also filled from JSON. The table and position arrays have
 * fixed sizes and are exposed directly, so callers edit them in place and ToBytes picks up those
 * edits.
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
    /// Logical switch record, 124 bytes: the two 16-bit input switches, the 10 by 10 output table
    /// (one byte a cell, row by row) and 10 positions as 16-bit numbers.
    /// </summary>
    public class IX20_LOG_SWITCH : ICPStruct, ILogicalSwitch
    {
        private DEVID switch_a;
        private DEVID switch_b;
        /// <summary>
        /// Each cell is held as uint but written as one byte, so a value of 300 goes out as 44.
        /// Cells run row by row, so row 2, column 3 sits at index 23.
        /// </summary>
        private uint[] outputTable = new uint[100];
        /// <summary>
        /// Each position is held as int but written as 16 bits, so 40000 goes out as -25536.
        /// </summary>
        private int[] pos = new int[10];

        public int NumBytes()
        {
            return 124;
        }

        public ICPStruct Copy()
        {
            IX20_LOG_SWITCH tmp = new IX20_LOG_SWITCH();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            int i;
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(switch_a)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(switch_b)));
            for (i = 0; i < 100; i++)
            {
                ret.Add((byte)outputTable[i]);
            }
            for (i = 0; i < 10; i++)
            {
                ret.AddRange(BitConverter.GetBytes((short)pos[i]));
            }
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int i;
            int iter = start;
            switch_a = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, iter));
            iter += 2;
            switch_b = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, iter));
            iter += 2;
            for (i = 0; i < 100; i++)
            {
                outputTable[i] = bytes[iter];
                iter++;
            }
            for (i = 0; i < 10; i++)
            {
                pos[i] = BitConverter.ToInt16(bytes, iter);
                iter += 2;
            }
            // That is 2 + 2 + 100 + 20 bytes, so this returns start + 124.
            return iter;
        }

        public ILogicalSwitch Clone() { return (ILogicalSwitch)Copy(); }

        public DEVID SwitchA { get { return switch_a; } set { switch_a = value; } }
        public DEVID SwitchB { get { return switch_b; } set { switch_b = value; } }
        public uint[] OutputTable { get { return outputTable; } }
        public int[] Position { get { return pos; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            SwitchA = obj["SwitchA"].GetDevId(SwitchA);
            SwitchB = obj["SwitchB"].GetDevId(SwitchB);
            int i;
            // A missing key leaves the table as it is. A shorter array fills only its first
            // entries, and a longer one is cut at 100. A value under the key that is not an array
            // fails the cast and throws.
            JArray array = (JArray)obj["OutputTable"];
            if (array != null)
            {
                for (i = 0; i < Math.Min(array.Count, outputTable.Length); ++i)
                {
                    outputTable[i] = array[i].GetUIntVal(outputTable[i]);
                }
            }
            array = (JArray)obj["Position"];
            if (array != null)
            {
                for (i = 0; i < Math.Min(array.Count, pos.Length); ++i)
                {
                    int val = array[i].GetIntVal(pos[i]);
                    // Each position is cast to short before To4096, so values outside the 16-bit
                    // range wrap first.
                    pos[i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                }
            }
        }
    }
}
