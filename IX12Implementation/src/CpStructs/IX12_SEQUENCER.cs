/*
 * Holds one sequencer block and converts it between a fixed 172-byte record, the JSON model and
 * the ISequencer properties. ToBytes and FromBytes use one field order: two device IDs, three
 * 16-bit fields, two speeds, six groups of eight positions, two groups of eight output bytes,
 * texts, modes, trip limits and short names. Speeds pass through SpeedTo2048/SpeedTo4096 and the
 * six position groups through To2048/To4096, so the fields hold the 4096 scale. tripLow, tripHigh
 * and speedOutputValue are copied unscaled. Copy and Clone reuse the byte round trip, and
 * Deserialize overlays only the JSON keys that are present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Shared;
using IXInterface;
using IXInterface.Constants;
using IXInterface.Model;
using IXInterface.CPComms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IX12Implementation.CpStructs
{
    public class IX12_SEQUENCER : ICPStruct, ISequencer
    {
        DEVID conditionID;
        DEVID conditionID1;
        UInt16 activePositions1;
        UInt16 activePositions;
        UInt16 activePositionsReverse;
        UInt32 speed;
        UInt32 speedReverse;
        Byte stepsActive;
        Byte spare_8 = 0;
        UInt16 spare_16;
        Int32 speedOutputValue = 0;

        /// <summary>
        /// Each of the six Int32 arrays has eight entries, stored as 16-bit values in the record.
        /// ToBytes and FromBytes walk indices 0 to 7 of each.
        /// </summary>
        Int32[] tripPosition = new Int32[8];
        Int32[] tripPositionRev = new Int32[8];
        Int32[] target_a = new Int32[8];
        Int32[] target_b = new Int32[8];
        Int32[] targetRev_a = new Int32[8];
        Int32[] targetRev_b = new Int32[8];
        /// <summary>
        /// These are UInt32 in memory but take one byte per entry in the record.
        /// </summary>
        UInt32[] outPos = new UInt32[8];
        UInt32[] outPosRev = new UInt32[8];
        string text_a = String.Empty;
        string text_b = String.Empty;
        Byte outMode_a;
        Byte outMode_b;
        Byte spare8_1, spare8_2;
        Int16 tripLow;
        Int16 tripHigh;
        string shortName_a = String.Empty;
        string shortName_b = String.Empty;

        public int NumBytes()
        {
            // The total breaks down as follows: 8 bytes of IDs and 16-bit fields, 4 of speeds, 96
            // for six groups of eight 2-byte positions, and 16 output bytes. Then 8 for
            // stepsActive, spare_8, spare_16 and speedOutputValue, 24 of text, 4 mode and spare
            // bytes, 4 of trip limits and 8 of short names, giving 172.
            return 172;
        }

        public ICPStruct Copy()
        {
            IX12_SEQUENCER cs = new IX12_SEQUENCER();
            // FromBytes fills the new instance's own arrays, so editing an array on one instance
            // leaves the other unchanged.
            cs.FromBytes(this.ToBytes(), 0);
            return cs;
        }

        public Byte[] ToBytes()
        {
            int cnt = 0;
            List<Byte> lb = new List<Byte>();
            lb.Add((Byte)DevIdMap.DevId2Int(conditionID));
            lb.Add((Byte)DevIdMap.DevId2Int(conditionID1));
            lb.AddRange(BitConverter.GetBytes(activePositions1));
            lb.AddRange(BitConverter.GetBytes(activePositions));
            lb.AddRange(BitConverter.GetBytes(activePositionsReverse));
            // FromBytes reads each speed back as a UInt16, so each occupies two bytes after
            // scaling down.
            lb.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(speed)));
            lb.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(speedReverse)));
            for (cnt = 0; cnt < 8; cnt++) {
                // Each entry is narrowed to short before scaling, so a value outside -32768..32767
                // wraps: 40000 becomes -25536.
                lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)tripPosition[cnt])));
            }
            for (cnt = 0; cnt < 8; cnt++) {
                lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)tripPositionRev[cnt])));
            }
            for (cnt = 0; cnt < 8; cnt++) {
                lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)target_a[cnt])));
            }
            for (cnt = 0; cnt < 8; cnt++) {
                lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)target_b[cnt])));
            }
            for (cnt = 0; cnt < 8; cnt++) {
                lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)targetRev_a[cnt])));
            }
            for (cnt = 0; cnt < 8; cnt++) {
                lb.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048((short)targetRev_b[cnt])));
            }
            for (cnt = 0; cnt < 8; cnt++) {
                // Only the low 8 bits of each entry are kept, so 300 is written as 44.
                lb.Add((Byte)outPos[cnt]);
            }
            for (cnt = 0; cnt < 8; cnt++) {
                lb.Add((Byte)outPosRev[cnt]);
            }
            lb.Add(stepsActive);
            lb.Add(spare_8);
            lb.AddRange(BitConverter.GetBytes(spare_16));
            // Written as four raw bytes, with no range scaling.
            lb.AddRange(BitConverter.GetBytes(speedOutputValue));
            lb.AddRange(CpSupportUtils.StringToBytes(text_a, 12));
            lb.AddRange(CpSupportUtils.StringToBytes(text_b, 12));
            lb.Add(outMode_a);
            lb.Add(outMode_b);
            lb.Add(spare8_1);
            lb.Add(spare8_2);
            // Trip limits are copied raw, unlike the trip position arrays. Deserialize also reads
            // them raw, so they keep whatever scale the record uses.
            lb.AddRange(BitConverter.GetBytes(tripLow));
            lb.AddRange(BitConverter.GetBytes(tripHigh));
            lb.AddRange(CpSupportUtils.StringToBytes(shortName_a, 4));
            lb.AddRange(CpSupportUtils.StringToBytes(shortName_b, 4));
            return lb.ToArray();
        }

        /// <summary>
        /// Reads fields in exactly the ToBytes order from start and returns start + 172. At least
        /// 172 bytes must follow start, or the indexing or BitConverter throws.
        /// </summary>
        public int FromBytes(Byte[] bytes, int start)
        {
            int cnt = 0;
            int idx = start;
            conditionID = DevIdMap.Int2DevId(bytes[idx++]);
            conditionID1 = DevIdMap.Int2DevId(bytes[idx++]);
            activePositions1 = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            activePositions = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            activePositionsReverse = BitConverter.ToUInt16(bytes, idx);
            idx += 2;
            // The two-byte speed is read back and widened into the 4096 scale.
            speed = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            speedReverse = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, idx));
            idx += 2;
            for (cnt = 0; cnt < 8; cnt++) {
                tripPosition[cnt] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx));
                idx += 2;
            }
            for (cnt = 0; cnt < 8; cnt++) {
                tripPositionRev[cnt] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx));
                idx += 2;
            }
            for (cnt = 0; cnt < 8; cnt++) {
                target_a[cnt] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx));
                idx += 2;
            }
            for (cnt = 0; cnt < 8; cnt++) {
                target_b[cnt] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx));
                idx += 2;
            }
            for (cnt = 0; cnt < 8; cnt++) {
                targetRev_a[cnt] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx));
                idx += 2;
            }
            for (cnt = 0; cnt < 8; cnt++) {
                targetRev_b[cnt] = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, idx));
                idx += 2;
            }
            for (cnt = 0; cnt < 8; cnt++) {
                // Each entry comes from a single byte, so after a read these values lie in 0 to
                // 255.
                outPos[cnt] = bytes[idx];
                idx += 1;
            }
            for (cnt = 0; cnt < 8; cnt++) {
                outPosRev[cnt] = bytes[idx];
                idx += 1;
            }
            stepsActive = bytes[idx++];
            spare_8 = bytes[idx++];
            spare_16 = BitConverter.ToUInt16(bytes, idx); idx += 2;
            speedOutputValue = BitConverter.ToInt32(bytes, idx);
            idx += 4;
            char[] c = new char[12];
            for (cnt = 0; cnt < 12; cnt++) {
                c[cnt] = (char)bytes[idx];
                idx++;
            }
            // All NUL bytes are removed wherever they sit in the 12-byte slot, and each remaining
            // byte becomes one char.
            text_a = new string(c.Where((char c1) => c1 != '\0').ToArray());
            c = new char[12];
            for (cnt = 0; cnt < 12; cnt++) {
                c[cnt] = (char)bytes[idx];
                idx++;
            }
            text_b = new string(c.Where((char c1) => c1 != '\0').ToArray());
            outMode_a = bytes[idx++];
            outMode_b = bytes[idx++];
            spare8_1 = bytes[idx++];
            spare8_2 = bytes[idx++];
            tripLow = BitConverter.ToInt16(bytes, idx); idx += 2;
            tripHigh = BitConverter.ToInt16(bytes, idx); idx += 2;
            c = new char[4];
            for (cnt = 0; cnt < 4; cnt++) {
                c[cnt] = (char)bytes[idx];
                idx++;
            }
            shortName_a = new string(c.Where((char c1) => c1 != '\0').ToArray());
            c = new char[4];
            for (cnt = 0; cnt < 4; cnt++) {
                c[cnt] = (char)bytes[idx];
                idx++;
            }
            shortName_b = new string(c.Where((char c1) => c1 != '\0').ToArray());
            return idx;
        }

        public ISequencer Clone()
        {
            // Copy always builds an IX12_SEQUENCER, so this cast does not yield null.
            return Copy() as ISequencer;
        }

        public DEVID ConditionId { get => conditionID; set => conditionID = value; }
        public DEVID ConditionId1 { get => conditionID1; set => conditionID1 = value; }
        public uint ActivePositions1 { get => activePositions1; set => activePositions1 = (UInt16)value; }
        public uint ActivePositions { get => activePositions; set => activePositions = (UInt16)value; }
        public uint ActivePositionsReverse { get => activePositionsReverse; set => activePositionsReverse = (UInt16)value; }
        public uint Speed { get => speed; set => speed = value; }
        public uint SpeedReverse { get => speedReverse; set => speedReverse = value; }
        /// <summary>
        /// The array properties return the live arrays, so callers edit entries in place.
        /// Deserialize also writes through these references.
        /// </summary>
        public int[] TripPosition { get => tripPosition; set => tripPosition = value; }
        public int[] TripPositionRev { get => tripPositionRev; set => tripPositionRev = value; }
        public int[] TargetA { get => target_a; set => target_a = value; }
        public int[] TargetB { get => target_b; set => target_b = value; }
        public int[] TargetRevA { get => targetRev_a; set => targetRev_a = value; }
        public int[] TargetRevB { get => targetRev_b; set => targetRev_b = value; }
        public uint[] OutPos { get => outPos; set => outPos = value; }
        public uint[] OutPosRev { get => outPosRev; set => outPosRev = value; }
        /// <summary>
        /// The setter keeps only the low 8 bits, because the record field is one byte.
        /// </summary>
        public uint StepsActive { get => stepsActive; set => stepsActive = (Byte)value; }
        public string TextA { get => text_a; set => text_a = value; }
        public string TextB { get => text_b; set => text_b = value; }
        public uint OutModeA { get => outMode_a; set => outMode_a = (Byte)value; }
        public uint OutModeB { get => outMode_b; set => outMode_b = (Byte)value; }
        public int TripLow { get => tripLow; set => tripLow = (short)value; }
        public int TripHigh { get => tripHigh; set => tripHigh = (short)value; }
        public string ShortNameA { get => shortName_a; set => shortName_a = value; }
        public string ShortNameB { get => shortName_b; set => shortName_b = value; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null)
            {
                return;
            }

            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
            ConditionId1 = JUtils.GetDevId(obj["ConditionId1"], ConditionId1);
            ActivePositions1 = JUtils.GetUIntVal(obj["ActivePositions1"], ActivePositions1);
            ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], ActivePositions);
            ActivePositionsReverse = JUtils.GetUIntVal(obj["ActivePositionsReverse"], ActivePositionsReverse);
            UInt32 uival = JUtils.GetUIntVal(obj["Speed"], Speed);
            // Scaling applies only when the key exists; otherwise uival is the current Speed,
            // already in 4096 scale. A present value is narrowed to UInt16 before SpeedTo4096.
            Speed = convert4096 && obj["Speed"] != null ? ServoRangeMap.SpeedTo4096((UInt16)uival) : uival;
            uival = JUtils.GetUIntVal(obj["SpeedReverse"], SpeedReverse);
            SpeedReverse = convert4096 && obj["SpeedReverse"] != null ? ServoRangeMap.SpeedTo4096((UInt16)uival) : uival;

            // A missing key gives null and the block is skipped. A non-array value under the key
            // makes this explicit cast throw InvalidCastException.
            JArray arr = (JArray)obj["TripPosition"];
            if(arr != null)
            {
                // Only the overlap is copied. A 3-element JSON array updates entries 0 to 2 and
                // leaves 3 to 7 as they were, and a 10-element array has its last two elements
                // ignored.
                int cnt = Math.Min(arr.Count, TripPosition.Length);
                for (int i = 0; i < cnt; i++)
                {
                    int ival = JUtils.GetIntVal(arr[i], TripPosition[i]);
                    // Unlike the scalar fields, every element in the overlap passes through To4096
                    // whenever convert4096 is set.
                    TripPosition[i] = convert4096 ? ServoRangeMap.To4096((Int16)ival) : ival;
                }
            }
            arr = (JArray)obj["TripPositionRev"];
            if (arr != null)
            {
                int cnt = Math.Min(arr.Count, TripPositionRev.Length);
                for (int i = 0; i < cnt; i++)
                {
                    int ival = JUtils.GetIntVal(arr[i], TripPositionRev[i]);
                    TripPositionRev[i] = convert4096 ? ServoRangeMap.To4096((Int16)ival) : ival;
                }
            }
            arr = (JArray)obj["TargetA"];
            if (arr != null)
            {
                int cnt = Math.Min(arr.Count, TargetA.Length);
                for (int i = 0; i < cnt; i++)
                {
                    int ival = JUtils.GetIntVal(arr[i], TargetA[i]);
                    TargetA[i] = convert4096 ? ServoRangeMap.To4096((Int16)ival) : ival;
                }
            }
            arr = (JArray)obj["TargetB"];
            if (arr != null)
            {
                int cnt = Math.Min(arr.Count, TargetB.Length);
                for (int i = 0; i < cnt; i++)
                {
                    int ival = JUtils.GetIntVal(arr[i], TargetB[i]);
                    TargetB[i] = convert4096 ? ServoRangeMap.To4096((Int16)ival) : ival;
                }
            }
            arr = (JArray)obj["TargetRevA"];
            if (arr != null)
            {
                int cnt = Math.Min(arr.Count, TargetRevA.Length);
                for (int i = 0; i < cnt; i++)
                {
                    int ival = JUtils.GetIntVal(arr[i], TargetRevA[i]);
                    TargetRevA[i] = convert4096 ? ServoRangeMap.To4096((Int16)ival) : ival;
                }
            }
            arr = (JArray)obj["TargetRevB"];
            if (arr != null)
            {
                int cnt = Math.Min(arr.Count, TargetRevB.Length);
                for (int i = 0; i < cnt; i++)
                {
                    int ival = JUtils.GetIntVal(arr[i], TargetRevB[i]);
                    TargetRevB[i] = convert4096 ? ServoRangeMap.To4096((Int16)ival) : ival;
                }
            }
            arr = (JArray)obj["OutPos"];
            if (arr != null)
            {
                int cnt = Math.Min(arr.Count, OutPos.Length);
                for (int i = 0; i < cnt; i++)
                {
                    // Output entries are never rescaled. A value above 255 keeps only its low byte
                    // when ToBytes writes it.
                    OutPos[i] = JUtils.GetUIntVal(arr[i], OutPos[i]);
                }
            }
            arr = (JArray)obj["OutPosRev"];
            if (arr != null)
            {
                int cnt = Math.Min(arr.Count, OutPosRev.Length);
                for (int i = 0; i < cnt; i++)
                {
                    OutPosRev[i] = JUtils.GetUIntVal(arr[i], OutPosRev[i]);
                }
            }
            // Missing keys keep the current value, because the current property is passed as the
            // default.
            StepsActive = JUtils.GetUIntVal(obj["StepsActive"], StepsActive);
            TextA = JUtils.GetString(obj["TextA"], TextA);
            TextB = JUtils.GetString(obj["TextB"], TextB);
            OutModeA = JUtils.GetUIntVal(obj["OutModeA"], OutModeA);
            OutModeB = JUtils.GetUIntVal(obj["OutModeB"], OutModeB);
            // Trip limits are read unscaled even when convert4096 is set, matching how ToBytes and
            // FromBytes handle them. The setters keep the low 16 bits.
            TripLow = JUtils.GetIntVal(obj["TripLow"], TripLow);
            TripHigh = JUtils.GetIntVal(obj["TripHigh"], TripHigh);
            ShortNameA = JUtils.GetString(obj["ShortNameA"], ShortNameA);
            ShortNameB = JUtils.GetString(obj["ShortNameB"], ShortNameB);
        }
    }
}
