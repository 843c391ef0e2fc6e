/*
 * Holds one sequencer record and converts it between the fixed byte layout exchanged through
 * ICPStruct, the ISequencer properties and a JSON token. ToBytes writes the fields in one fixed
 * order, and FromBytes reads them back in that same order, so the two methods and NumBytes have to
 * change together. Copy and Clone make a deep copy by writing the bytes and reading them into a
 * new instance, so any value that does not fit its byte field comes back narrowed. Deserialize
 * overlays JSON values onto the current ones and can rescale speeds and positions through
 * ServoRangeMap.
 */
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Sequencer record, 173 bytes: two 16-bit condition ids, three 16-bit position masks and two
    /// 16-bit speeds, six tables of 8 positions as 16-bit numbers, two tables of 8 output positions
    /// a byte each, the active step count, two 16-byte texts (IX20ChanProc.SequencerNameLength
    /// characters and a terminator), the two output modes, the two trip limits and two 4-byte short
    /// names.
    /// </summary>
    public class IX20_SEQUENCER : ICPStruct, ISequencer
    {
        /// <summary>
        /// Kept as DEVID in memory but stored as the 16-bit code from DevIdMap. An identifier
        /// missing from that table is written as 0, and a code missing on read becomes
        /// default(DEVID).
        /// </summary>
        private DEVID conditionID;
        private DEVID conditionID1;
        private ushort activePositions1;
        private ushort activePositions;
        private ushort activePositionsReverse;
        private ushort speed;
        private ushort speedReverse;
        /// <summary>
        /// The six position tables hold int, but only the low 16 bits reach the byte layout, so
        /// only values within -32768..32767 survive a round trip.
        /// </summary>
        private int[] tripPosition = new int[8];
        private int[] tripPositionRev = new int[8];
        private int[] target_a = new int[8];
        private int[] target_b = new int[8];
        private int[] targetRev_a = new int[8];
        private int[] targetRev_b = new int[8];
        /// <summary>
        /// Output positions are uint in memory and one byte each in the layout, so only 0..255
        /// survive ToBytes.
        /// </summary>
        private uint[] outPos = new uint[8];
        private uint[] outPosRev = new uint[8];
        private byte stepsActive;
        private string text_a = string.Empty;
        private string text_b = string.Empty;
        private byte outMode_a;
        private byte outMode_b;
        private short tripLow;
        private short tripHigh;
        private string shortName_a = string.Empty;
        private string shortName_b = string.Empty;

        /// <summary>
        /// The total breaks down as 14 bytes of ids, masks and speeds, 96 for the six tables, 16
        /// for the output tables, 1 for the step count, 32 of text, 2 for the modes, 4 for the trip
        /// limits and 8 for the short names, provided StringToBytes returns exactly the width it is
        /// given.
        /// </summary>
        public int NumBytes()
        {
            return 173;
        }

        public ICPStruct Copy()
        {
            IX20_SEQUENCER rval = new IX20_SEQUENCER();
            // The round trip gives the copy its own arrays, so editing the copy's tables does not
            // touch this one. Values are narrowed on the way: a TripPosition entry of 40000 comes
            // back as -25536.
            rval.FromBytes(ToBytes(), 0);
            return rval;
        }

        public byte[] ToBytes()
        {
            List<byte> lb = new List<byte>();
            lb.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID)));
            lb.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(conditionID1)));
            lb.AddRange(BitConverter.GetBytes(activePositions1));
            lb.AddRange(BitConverter.GetBytes(activePositions));
            lb.AddRange(BitConverter.GetBytes(activePositionsReverse));
            lb.AddRange(BitConverter.GetBytes(speed));
            lb.AddRange(BitConverter.GetBytes(speedReverse));
            // This table order fixes the layout and must match the order FromBytes reads. Each
            // table takes 8 entries of 2 bytes.
            foreach (int[] table in new int[][] { tripPosition, tripPositionRev, target_a, target_b, targetRev_a, targetRev_b })
            {
                for (int i = 0; i < 8; i++)
                {
                    // The cast keeps the low 16 bits, so an entry outside the short range wraps
                    // instead of failing.
                    lb.AddRange(BitConverter.GetBytes((short)table[i]));
                }
            }
            for (int i = 0; i < 8; i++)
            {
                // Only the low byte is kept, so an output position of 300 is written as 44.
                lb.Add((byte)outPos[i]);
            }
            for (int i = 0; i < 8; i++)
            {
                lb.Add((byte)outPosRev[i]);
            }
            lb.Add(stepsActive);
            // The width passed here must match the 16 bytes FromBytes skips, or every later field
            // shifts.
            lb.AddRange(CpSupportUtils.StringToBytes(text_a, 16));
            lb.AddRange(CpSupportUtils.StringToBytes(text_b, 16));
            lb.Add(outMode_a);
            lb.Add(outMode_b);
            lb.AddRange(BitConverter.GetBytes(tripLow));
            lb.AddRange(BitConverter.GetBytes(tripHigh));
            lb.AddRange(CpSupportUtils.StringToBytes(shortName_a, 4));
            lb.AddRange(CpSupportUtils.StringToBytes(shortName_b, 4));
            return lb.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            // Nothing checks the length first. A buffer that ends early throws at the first
            // BitConverter or index read past its end, while the name fields at the end are read
            // with Take and just come back shorter.
            int idx = start;
            // An unknown code becomes default(DEVID), so the original number is lost.
            conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            conditionID1 = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, idx)); idx += 2;
            activePositions1 = BitConverter.ToUInt16(bytes, idx); idx += 2;
            activePositions = BitConverter.ToUInt16(bytes, idx); idx += 2;
            activePositionsReverse = BitConverter.ToUInt16(bytes, idx); idx += 2;
            speed = BitConverter.ToUInt16(bytes, idx); idx += 2;
            speedReverse = BitConverter.ToUInt16(bytes, idx); idx += 2;
            foreach (int[] table in new int[][] { tripPosition, tripPositionRev, target_a, target_b, targetRev_a, targetRev_b })
            {
                for (int i = 0; i < 8; i++)
                {
                    // Entries are written into the existing arrays, so arrays obtained earlier
                    // from TripPosition and the other table getters see the new values.
                    table[i] = BitConverter.ToInt16(bytes, idx);
                    idx += 2;
                }
            }
            for (int i = 0; i < 8; i++)
            {
                outPos[i] = bytes[idx++];
            }
            for (int i = 0; i < 8; i++)
            {
                outPosRev[i] = bytes[idx++];
            }
            stepsActive = bytes[idx++];
            // Each byte becomes the char with the same code, and every zero byte is dropped, not
            // only trailing padding: bytes 'A', 0, 'B' give "AB".
            text_a = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            text_b = new string(bytes.Skip(idx).Take(16).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 16;
            outMode_a = bytes[idx++];
            outMode_b = bytes[idx++];
            tripLow = BitConverter.ToInt16(bytes, idx); idx += 2;
            tripHigh = BitConverter.ToInt16(bytes, idx); idx += 2;
            shortName_a = new string(bytes.Skip(idx).Take(4).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 4;
            shortName_b = new string(bytes.Skip(idx).Take(4).Select(b => (char)b).Where(c => c > '\0').ToArray());
            idx += 4;
            // Returns the offset just past this record, start plus 173 for a full buffer, so a
            // caller can read the next record from there.
            return idx;
        }

        public ISequencer Clone()
        {
            return (ISequencer)Copy();
        }

        public DEVID ConditionId { get { return conditionID; } set { conditionID = value; } }
        public DEVID ConditionId1 { get { return conditionID1; } set { conditionID1 = value; } }
        /// <summary>
        /// Setters narrow to the field's width: ActivePositions1 set to 0x12345 stores 0x2345.
        /// </summary>
        public uint ActivePositions1 { get { return activePositions1; } set { activePositions1 = (ushort)value; } }
        public uint ActivePositions { get { return activePositions; } set { activePositions = (ushort)value; } }
        public uint ActivePositionsReverse { get { return activePositionsReverse; } set { activePositionsReverse = (ushort)value; } }
        public uint Speed { get { return speed; } set { speed = (ushort)value; } }
        public uint SpeedReverse { get { return speedReverse; } set { speedReverse = (ushort)value; } }
        /// <summary>
        /// The tables have no setters, so each array keeps its 8 entries and callers change entries
        /// in place.
        /// </summary>
        public int[] TripPosition { get { return tripPosition; } }
        public int[] TripPositionRev { get { return tripPositionRev; } }
        public int[] TargetA { get { return target_a; } }
        public int[] TargetB { get { return target_b; } }
        public int[] TargetRevA { get { return targetRev_a; } }
        public int[] TargetRevB { get { return targetRev_b; } }
        public uint[] OutPos { get { return outPos; } }
        public uint[] OutPosRev { get { return outPosRev; } }
        public uint StepsActive { get { return stepsActive; } set { stepsActive = (byte)value; } }
        public string TextA { get { return text_a; } set { text_a = value; } }
        public string TextB { get { return text_b; } set { text_b = value; } }
        public uint OutModeA { get { return outMode_a; } set { outMode_a = (byte)value; } }
        public uint OutModeB { get { return outMode_b; } set { outMode_b = (byte)value; } }
        public int TripLow { get { return tripLow; } set { tripLow = (short)value; } }
        public int TripHigh { get { return tripHigh; } set { tripHigh = (short)value; } }
        public string ShortNameA { get { return shortName_a; } set { shortName_a = value; } }
        public string ShortNameB { get { return shortName_b; } set { shortName_b = value; } }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }
            // Each read passes the current value as its fallback, so a key absent from the token
            // leaves that field unchanged.
            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            ConditionId1 = obj["ConditionId1"].GetDevId(ConditionId1);
            ActivePositions1 = obj["ActivePositions1"].GetUIntVal(ActivePositions1);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            ActivePositionsReverse = obj["ActivePositionsReverse"].GetUIntVal(ActivePositionsReverse);
            uint uival = obj["Speed"].GetUIntVal(Speed);
            // Rescaling only when the key is present keeps an unchanged current speed from being
            // converted a second time.
            Speed = convert4096 && obj["Speed"] != null ? ServoRangeMap.SpeedTo4096((ushort)uival) : uival;
            uival = obj["SpeedReverse"].GetUIntVal(SpeedReverse);
            SpeedReverse = convert4096 && obj["SpeedReverse"] != null ? ServoRangeMap.SpeedTo4096((ushort)uival) : uival;
            string[] keys = { "TripPosition", "TripPositionRev", "TargetA", "TargetB", "TargetRevA", "TargetRevB" };
            int[][] tables = { tripPosition, tripPositionRev, target_a, target_b, targetRev_a, targetRev_b };
            for (int t = 0; t < keys.Length; t++)
            {
                // The explicit cast throws InvalidCastException if the key holds something other
                // than an array.
                JArray arr = (JArray)obj[keys[t]];
                if (arr != null)
                {
                    // Only the overlapping part is read: a 3-element array updates entries 0 to 2
                    // and leaves 3 to 7 as they were, and elements past the eighth are ignored.
                    for (int i = 0; i < Math.Min(arr.Count, tables[t].Length); i++)
                    {
                        int ival = arr[i].GetIntVal(tables[t][i]);
                        // Each table entry that is read is narrowed to short and rescaled with
                        // To4096 when convert4096 is set.
                        tables[t][i] = convert4096 ? ServoRangeMap.To4096((short)ival) : ival;
                    }
                }
            }
            // Output positions are copied as given and never rescaled, with the same overlap rule
            // as the tables.
            JArray outs = (JArray)obj["OutPos"];
            if (outs != null)
            {
                for (int i = 0; i < Math.Min(outs.Count, outPos.Length); i++)
                {
                    outPos[i] = outs[i].GetUIntVal(outPos[i]);
                }
            }
            outs = (JArray)obj["OutPosRev"];
            if (outs != null)
            {
                for (int i = 0; i < Math.Min(outs.Count, outPosRev.Length); i++)
                {
                    outPosRev[i] = outs[i].GetUIntVal(outPosRev[i]);
                }
            }
            // StepsActive, the output modes and the trip limits are never rescaled; their setters
            // keep the low byte or the low 16 bits.
            StepsActive = obj["StepsActive"].GetUIntVal(StepsActive);
            TextA = obj["TextA"].GetString(TextA);
            TextB = obj["TextB"].GetString(TextB);
            OutModeA = obj["OutModeA"].GetUIntVal(OutModeA);
            OutModeB = obj["OutModeB"].GetUIntVal(OutModeB);
            TripLow = obj["TripLow"].GetIntVal(TripLow);
            TripHigh = obj["TripHigh"].GetIntVal(TripHigh);
            ShortNameA = obj["ShortNameA"].GetString(ShortNameA);
            ShortNameB = obj["ShortNameB"].GetString(ShortNameB);
        }
    }
}
