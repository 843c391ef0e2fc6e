/*
 * Holds the flight mode table and converts it between a 74-byte block, the IFlightMode view and a
 * JSON object. ToBytes and FromBytes walk the fields in one fixed order that mixes 16-bit ids and
 * numbers with single bytes, so the offsets line up only while both methods and NumBytes agree.
 * Copy round-trips the bytes, and so it also carries the spare byte, which has no property and is
 * never set by Deserialize. Deserialize updates only the keys present in the JSON and converts
 * nothing but the analog values.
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
    /// Flight mode table, 74 bytes: the four 16-bit switches, 3 priority modes and the 3 by 6
    /// output table a byte each, a spare byte, the two 16-bit position masks, then the 10 speeds
    /// and the 10 analog values as 16-bit numbers.
    /// </summary>
    public class IX20_FMODE : ICPStruct, IFlightMode
    {
        private DEVID switch_a;
        private DEVID switch_b;
        private DEVID switch_c;
        private DEVID switch_d;
        /// <summary>
        /// Priority modes and output table entries are kept as uint but stored in one byte each.
        /// </summary>
        private uint[] priorityMode = new uint[3];
        private uint[] outputTable = new uint[18];
        private byte spare8;
        private ushort activePositions;
        private ushort priorityModeActivePositions;
        private uint[] speed = new uint[10];
        private int[] analog = new int[10];

        public int NumBytes()
        {
            return 74;
        }

        public ICPStruct Copy()
        {
            IX20_FMODE tmp = new IX20_FMODE();
            tmp.FromBytes(ToBytes(), 0);
            return tmp;
        }

        public byte[] ToBytes()
        {
            int i;
            List<byte> ret = new List<byte>();
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(switch_a)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(switch_b)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(switch_c)));
            ret.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(switch_d)));
            for (i = 0; i < 3; i++)
            {
                // Only the low 8 bits survive, so a priority mode of 300 is written as 44 and Copy
                // yields 44.
                ret.Add((byte)priorityMode[i]);
            }
            for (i = 0; i < 18; i++)
            {
                ret.Add((byte)outputTable[i]);
            }
            // The spare byte is written back exactly as FromBytes read it, which keeps the block
            // at 74 bytes.
            ret.Add(spare8);
            ret.AddRange(BitConverter.GetBytes(activePositions));
            ret.AddRange(BitConverter.GetBytes(priorityModeActivePositions));
            for (i = 0; i < 10; i++)
            {
                ret.AddRange(BitConverter.GetBytes((ushort)speed[i]));
            }
            for (i = 0; i < 10; i++)
            {
                ret.AddRange(BitConverter.GetBytes((short)analog[i]));
            }
            return ret.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int i;
            // iter moves by 2 for each 16-bit value and by 1 for each byte. After the four ids,
            // the 3 modes, the 18 table bytes and the spare byte it sits at start + 30.
            int iter = start;
            switch_a = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, iter));
            iter += 2;
            switch_b = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, iter));
            iter += 2;
            switch_c = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, iter));
            iter += 2;
            switch_d = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, iter));
            iter += 2;
            for (i = 0; i < 3; i++)
            {
                priorityMode[i] = bytes[iter++];
            }
            for (i = 0; i < 18; i++)
            {
                outputTable[i] = bytes[iter++];
            }
            spare8 = bytes[iter++];
            activePositions = BitConverter.ToUInt16(bytes, iter);
            iter += 2;
            priorityModeActivePositions = BitConverter.ToUInt16(bytes, iter);
            iter += 2;
            for (i = 0; i < 10; i++)
            {
                speed[i] = BitConverter.ToUInt16(bytes, iter);
                iter += 2;
            }
            for (i = 0; i < 10; i++)
            {
                analog[i] = BitConverter.ToInt16(bytes, iter);
                iter += 2;
            }
            // Returns start + 74, the offset of whatever follows in the buffer.
            return iter;
        }

        public IFlightMode Clone() { return (IFlightMode)Copy(); }

        public DEVID SwitchA { get { return switch_a; } set { switch_a = value; } }
        public DEVID SwitchB { get { return switch_b; } set { switch_b = value; } }
        public DEVID SwitchC { get { return switch_c; } set { switch_c = value; } }
        public DEVID SwitchD { get { return switch_d; } set { switch_d = value; } }
        /// <summary>
        /// The array properties expose the internal arrays, so edits made through them change what
        /// ToBytes writes.
        /// </summary>
        public uint[] PriorityMode { get { return priorityMode; } }
        public uint[] OutputTable { get { return outputTable; } }
        /// <summary>
        /// The setter keeps only 16 bits, so 0x1FFFF is stored as 0xFFFF.
        /// </summary>
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public uint PriorityModeActivePositions { get { return priorityModeActivePositions; } set { priorityModeActivePositions = (ushort)value; } }
        public uint[] Speed { get { return speed; } }
        public int[] Analog { get { return analog; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            SwitchA = obj["SwitchA"].GetDevId(SwitchA);
            SwitchB = obj["SwitchB"].GetDevId(SwitchB);
            SwitchC = obj["SwitchC"].GetDevId(SwitchC);
            SwitchD = obj["SwitchD"].GetDevId(SwitchD);
            int i;
            // A missing array key leaves that array as it is. Surplus JSON entries are ignored,
            // and a short array updates only its first entries.
            JArray array = (JArray)obj["PriorityMode"];
            if (array != null)
            {
                for (i = 0; i < Math.Min(array.Count, priorityMode.Length); ++i)
                {
                    priorityMode[i] = array[i].GetUIntVal(priorityMode[i]);
                }
            }
            array = (JArray)obj["OutputTable"];
            if (array != null)
            {
                for (i = 0; i < Math.Min(array.Count, outputTable.Length); ++i)
                {
                    outputTable[i] = array[i].GetUIntVal(outputTable[i]);
                }
            }
            // A missing key falls back to the current value, which is passed in as the default.
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            PriorityModeActivePositions = obj["PriorityModeActivePositions"].GetUIntVal(PriorityModeActivePositions);
            array = (JArray)obj["Speed"];
            if (array != null)
            {
                for (i = 0; i < Math.Min(array.Count, speed.Length); ++i)
                {
                    // Speeds are taken as given here, without the SpeedTo4096 conversion that the
                    // flap system applies to its speeds.
                    speed[i] = array[i].GetUIntVal(speed[i]);
                }
            }
            array = (JArray)obj["Analog"];
            if (array != null)
            {
                for (i = 0; i < Math.Min(array.Count, analog.Length); ++i)
                {
                    int val = array[i].GetIntVal(analog[i]);
                    // Only the analog values follow convert4096, and each number is cut to a short
                    // before To4096 sees it.
                    analog[i] = convert4096 ? ServoRangeMap.To4096((short)val) : val;
                }
            }
        }
    }
}
