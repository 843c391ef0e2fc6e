/*
 * Holds one logical-switch record in a 32-byte layout: two switch device ids stored as single
 * bytes, a spare byte, a nine-entry output table of one byte per entry, and ten positions of two
 * bytes each. ToBytes and FromBytes walk that layout in the same order, converting positions with
 * To2048 on the way out and To4096 on the way in. Deserialize fills the ids, the table and the
 * positions from JSON, optionally converting positions with To4096.
 */
using System.Collections.Generic;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_LOG_SWITCH : IXInterface.CPComms.ICPStruct, IXInterface.Model.ILogicalSwitch {

        private IXInterface.Constants.DEVID switch_a;
        private IXInterface.Constants.DEVID switch_b;
        private byte spare8;
	
        public int NumBytes()
        {
            // 2 id bytes + 1 spare + 9 table bytes + 10 × 2 position bytes = 32.
            return 32;
        }

        /// <summary>
        /// The copy is rebuilt from bytes, so each of its positions is the original value after
        /// To2048 followed by To4096.
        /// </summary>
        public IXInterface.CPComms.ICPStruct Copy()
        {
            IX12_LOG_SWITCH tmp = new IX12_LOG_SWITCH();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            int i;
            List<byte> ret = new List<byte>();

            ret.Add((byte)DevIdMap.DevId2Int(switch_a));
            ret.Add((byte)DevIdMap.DevId2Int(switch_b));
            ret.Add(spare8);
            for (i = 0; i < 9; i++)
            {
                // Table entries above 255 keep only their low 8 bits.
                ret.Add((byte)outputTable[i]);
            }
            for (i = 0; i < 10; i++)
            {
                // Each position is cast to short first, so values outside -32768..32767 wrap
                // before the conversion.
                ret.AddRange(System.BitConverter.GetBytes(IXInterface.ServoRangeMap.To2048((short)pos[i])));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Returns start + 32. It writes into the current outputTable and pos arrays rather than
        /// allocating new ones.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i;
            int iter = start;

            switch_a = DevIdMap.Int2DevId(bytes[iter]);
            iter++;
            switch_b = DevIdMap.Int2DevId(bytes[iter]);
            iter++;
            spare8 = bytes[iter];
            iter++;
            for (i = 0; i < 9; i++)
            {
                outputTable[i] = (uint)bytes[iter];
                iter++;
            }
            for (i = 0; i < 10; i++)
            {
                pos[i] = IXInterface.ServoRangeMap.To4096(System.BitConverter.ToInt16(bytes, iter));
                iter += 2;
            }

            return iter;
        }

        public IXInterface.Model.ILogicalSwitch Clone() { return (IXInterface.Model.ILogicalSwitch)Copy(); }
        public IXInterface.Constants.DEVID SwitchA { get { return switch_a; } set { switch_a = value; } }
        public IXInterface.Constants.DEVID SwitchB { get { return switch_b; } set { switch_b = value; } }
        /// <summary>
        /// These properties hand over the arrays themselves. ToBytes indexes 9 table entries and 10
        /// positions, so replacement arrays need at least that many.
        /// </summary>
        public uint[] OutputTable { get { return outputTable; } set { outputTable = value; } }
        public int[] Position { get { return pos; } set { pos = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            SwitchA = obj["SwitchA"].GetDevId(SwitchA);
            SwitchB = obj["SwitchB"].GetDevId(SwitchB);
            int i;

            JArray array = (JArray)obj["OutputTable"];
            if (array != null)
            {
                int len = System.Math.Min(array.Count, OutputTable.Length);
                for (i = 0; i < len; ++i)
                {
                    OutputTable[i] = array[i].GetUIntVal(OutputTable[i]);
                }
            }

            // Only the leading Min(count, length) positions change. When convert4096 is set, the
            // JSON numbers are treated as byte-layout values.
            array = (JArray)obj["Position"];
            if (array != null)
            {
                int len = System.Math.Min(array.Count, Position.Length);
                for (i = 0; i < len; ++i)
                {
                    int val = array[i].GetIntVal(Position[i]);
                    Position[i] = convert4096 ? IXInterface.ServoRangeMap.To4096((short)val) : val;
                }
            }
        }

        private uint[] outputTable = new uint[9];
        private int[] pos = new int[10];
    }
}
