/*
 * Holds one flight-mode record and packs it into a 36-byte layout with ToBytes; FromBytes reads it
 * back in the same order. The record holds four switch device ids, a three-entry priority mode
 * table, an 18-entry output table, two 16-bit active-position words and spare fields. Model
 * properties hand out the arrays and ids directly and widen the two position words to uint. Analog
 * and Speed exist only in memory and are not in the byte layout. Analog is also read from JSON by
 * Deserialize, while Speed is kept out of JSON.
 */
using System.Collections.Generic;
using IXInterface.CPComms;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_FMODE : ICPStruct, IXInterface.Model.IFlightMode {

        private IXInterface.Constants.DEVID switch_a;
        private IXInterface.Constants.DEVID switch_b;
        private IXInterface.Constants.DEVID switch_c;
        private IXInterface.Constants.DEVID switch_d;
        private byte spare8;
        private ushort activePositions;
        private ushort priorityModeActivePositions;
        private byte spare;
        private byte spare2;
        private uint spare32;
	
        /// <summary>
        /// 4 switch bytes + 3 + 18 table bytes + 1 spare + 2 + 2 position bytes + 2 spare bytes + a
        /// 4-byte spare = 36.
        /// </summary>
        public int NumBytes()
        {
            return 36;
        }

        /// <summary>
        /// The byte round trip carries only the byte-layout fields, so analog is cloned separately
        /// to give the copy its own array. Speed is not carried over, and the copy keeps its own
        /// new zeroed array.
        /// </summary>
        public IXInterface.CPComms.ICPStruct Copy()
        {
            IX12_FMODE tmp = new IX12_FMODE();
            tmp.FromBytes(ToBytes(), 0);
            tmp.analog = (int[])analog.Clone();
            return tmp;
        }

        public byte[] ToBytes()
        {
            int i;
            List<byte> ret = new List<byte>();
            // Each switch id goes out as one byte, and the cast keeps only the low 8 bits of
            // DevId2Int's result.
            ret.Add((byte)DevIdMap.DevId2Int(switch_a));
            ret.Add((byte)DevIdMap.DevId2Int(switch_b));
            ret.Add((byte)DevIdMap.DevId2Int(switch_c));
            ret.Add((byte)DevIdMap.DevId2Int(switch_d));
            // Table entries are uint in memory but one byte here, so values above 255 lose their
            // high bits; for example, 257 is sent as 1.
            for (i = 0; i < 3; i++)
            {
                ret.Add((byte)priorityMode[i]);
            }
            for (i = 0; i < 18; i++)
            {
                ret.Add((byte)outputTable[i]);
            }
            // The spare fields are filled by FromBytes and written back as they are, so a decode
            // followed by an encode keeps their bytes.
            ret.Add(spare8);
            ret.AddRange(System.BitConverter.GetBytes(activePositions));
            ret.AddRange(System.BitConverter.GetBytes(priorityModeActivePositions));
            ret.Add(spare);
            ret.Add(spare2);
            ret.AddRange(System.BitConverter.GetBytes(spare32));

            return ret.ToArray();
        }

        /// <summary>
        /// Returns start + 36. Decoding writes into the existing priorityMode and outputTable
        /// arrays, so anyone already holding those arrays through PriorityMode or OutputTable sees
        /// the new values.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            int i;
            int iter = start;

            switch_a = DevIdMap.Int2DevId(bytes[iter]);
            iter++;
            switch_b = DevIdMap.Int2DevId(bytes[iter]);
            iter++;
            switch_c = DevIdMap.Int2DevId(bytes[iter]);
            iter++;
            switch_d = DevIdMap.Int2DevId(bytes[iter]);
            iter++;
            for (i = 0; i < 3; i++)
            {
                priorityMode[i] = (uint)bytes[iter];
                iter++;
            }
            for (i = 0; i < 18; i++)
            {
                outputTable[i] = (uint)bytes[iter];
                iter++;
            }
            spare8 = bytes[iter];
            iter++;
            activePositions = System.BitConverter.ToUInt16(bytes, iter);
            iter += 2;
            priorityModeActivePositions = System.BitConverter.ToUInt16(bytes, iter);
            iter += 2;
            spare = bytes[iter];
            iter++;
            spare2 = bytes[iter];
            iter++;
            spare32 = System.BitConverter.ToUInt32(bytes, iter);
            iter += 4;

            return iter;
        }

        public IXInterface.Model.IFlightMode Clone() { return (IXInterface.Model.IFlightMode)Copy(); }
        public IXInterface.Constants.DEVID SwitchA { get { return switch_a; } set { switch_a = value; } }
        public IXInterface.Constants.DEVID SwitchB { get { return switch_b; } set { switch_b = value; } }
        public IXInterface.Constants.DEVID SwitchC { get { return switch_c; } set { switch_c = value; } }
        public IXInterface.Constants.DEVID SwitchD { get { return switch_d; } set { switch_d = value; } }
        /// <summary>
        /// Get and set hand over the array itself. ToBytes and FromBytes index 3 entries here and
        /// 18 in OutputTable, so a replacement array needs at least that many.
        /// </summary>
        public uint[] PriorityMode { get { return priorityMode; } set { priorityMode = value; } }
        public uint[] OutputTable { get { return outputTable; } set { outputTable = value; } }
        public uint ActivePositions { get { return (uint)activePositions; } set { activePositions = (ushort)value; } }
        public uint PriorityModeActivePositions { get { return (uint)priorityModeActivePositions; } set { priorityModeActivePositions = (ushort)value; } }
        [Newtonsoft.Json.JsonIgnore]
        public uint[] Speed { get { return speed; } set { speed = value; } }
        public int[] Analog { get { return analog; } set { analog = value; } }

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

            // As with the other arrays, only the overlapping prefix is replaced, and a token that
            // is not an array makes the cast throw.
            JArray array = (JArray)obj["PriorityMode"];
            if (array != null)
            {
                int len = System.Math.Min(array.Count, PriorityMode.Length);
                for (i = 0; i < len; ++i)
                {
                    PriorityMode[i] = array[i].GetUIntVal(PriorityMode[i]);
                }
            }

            array = (JArray)obj["OutputTable"];
            if (array != null)
            {
                int len = System.Math.Min(array.Count, OutputTable.Length);
                for (i = 0; i < len; ++i)
                {
                    OutputTable[i] = array[i].GetUIntVal(OutputTable[i]);
                }
            }

            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            PriorityModeActivePositions = obj["PriorityModeActivePositions"].GetUIntVal(PriorityModeActivePositions);

            array = (JArray)obj["Analog"];
            if (array != null)
            {
                int len = System.Math.Min(array.Count, Analog.Length);
                for (i = 0; i < len; ++i)
                {
                    // Only Analog values get the optional To4096 conversion; ids and table entries
                    // are stored as read.
                    int val = array[i].GetIntVal(Analog[i]);
                    Analog[i] = convert4096 ? IXInterface.ServoRangeMap.To4096((short)val) : val;
                }
            }
        }

        /// <summary>
        /// The sizes 3 and 18 match the byte layout. Speed and analog have 10 entries each and are
        /// held only in memory.
        /// </summary>
        private uint[] priorityMode = new uint[3];
        private uint[] outputTable = new uint[18];
        private uint[] speed = new uint[10];
        private int[] analog = new int[10];
    }
}
