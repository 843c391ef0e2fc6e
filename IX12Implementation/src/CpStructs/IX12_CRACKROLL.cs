/*
 * Packs snap-roll settings into a fixed 16-byte record and reads them back, and also fills them
 * from JSON. Speeds and percentages are converted with ServoRangeMap when written by ToBytes and
 * converted back when read by FromBytes. FromBytes returns the offset just past the record so a
 * caller can chain reads. Copy and Clone build the new object by round-tripping through the byte
 * layout. Deserialize falls back to the current value for each missing key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IXInterface.CPComms;
using IXInterface.Constants;
using Newtonsoft.Json.Linq;
using Shared;
using IXInterface;
using IXInterface.Model;

namespace IX12Implementation.CpStructs
{
    /// <summary>
    /// 16-byte snap-roll settings: three speeds, three percentages, a position mask, a condition
    /// byte and a spare byte.
    /// </summary>
    public class IX12_CRACKROLL : ICPStruct, ICrackroll
    {

        /// <summary>
        /// 3 × 2 + 3 × 2 + 2 + 1 + 1 = 16.
        /// </summary>
        public int NumBytes() { return 16; }

        private uint speedAil;
        private uint speedEle;
        private uint speedRud;
        /// <summary>
        /// The percentage setters cast int to short, so values outside -32768..32767 wrap instead
        /// of failing.
        /// </summary>
        private short pctAil;
        private short pctEle;
        private short pctRud;
        private ushort activePositions;
        private DEVID conditionID;
        /// <summary>
        /// Spare has no property and no JSON key, so only the byte round trip carries it. Copy
        /// preserves it for that reason.
        /// </summary>
        private byte spare;

        /// <summary>
        /// The copy holds only what the 16-byte layout holds, so it shares no state with this
        /// object.
        /// </summary>
        public ICPStruct Copy()
        {
            IX12_CRACKROLL c = new IX12_CRACKROLL();
            c.FromBytes(ToBytes(), 0);
            return c;
        }

        public byte[] ToBytes()
        {
            List<byte> o = new List<byte>();
            // Speeds are held as uint in memory but read back as 16-bit values. Larger values
            // cannot survive a round trip.
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(speedAil)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(speedEle)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.SpeedTo2048(speedRud)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(pctAil)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(pctEle)));
            o.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(pctRud)));
            // Written as a ushort, so only the low 16 bits of ActivePositions exist in the layout.
            o.AddRange(BitConverter.GetBytes(activePositions));
            // The int from DevIdMap is cast to byte, keeping only its low 8 bits.
            o.Add((byte)DevIdMap.DevId2Int(conditionID));
            o.Add(spare);
            return o.ToArray();
        }

        /// <summary>
        /// Reads in the same order ToBytes writes and returns the offset past the record.
        /// </summary>
        public int FromBytes(byte[] bytes, int start)
        {
            // Throws if fewer than 16 bytes remain after start.
            int o = start;
            speedAil = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, o));
            o += 2;
            speedEle = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, o));
            o += 2;
            speedRud = ServoRangeMap.SpeedTo4096(BitConverter.ToUInt16(bytes, o));
            o += 2;
            pctAil = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            pctEle = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            pctRud = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, o));
            o += 2;
            // The mask is read raw, with no rescaling, unlike the six fields before it.
            activePositions = BitConverter.ToUInt16(bytes, o);
            o += 2;
            conditionID = DevIdMap.Int2DevId(bytes[o]);
            o++;
            spare = bytes[o];
            o++;

            // This is always start + 16; for example, start 32 returns 48.
            return o;
        }

        public uint SpeedAil
        {
            get { return speedAil; }
            set { speedAil = value; }
        }

        public uint SpeedEle
        {
            get { return speedEle; }
            set { speedEle = value; }
        }

        public uint SpeedRud
        {
            get { return speedRud; }
            set { speedRud = value; }
        }

        public int PctAil
        {
            get { return pctAil; }
            set { pctAil = (short)value; }
        }

        public int PctEle
        {
            get { return pctEle; }
            set { pctEle = (short)value; }
        }

        public int PctRud
        {
            get { return pctRud; }
            set { pctRud = (short)value; }
        }

        public uint ActivePositions
        {
            get { return activePositions; }
            // Setting a value above 65535 keeps only its low 16 bits.
            set { activePositions = (ushort)value; }
        }

        public DEVID ConditionId
        {
            get { return conditionID; }
            set { conditionID = value; }
        }
        
        /// <summary>
        /// Speeds are cast to ushort before rescaling. With convert4096 off they are stored as
        /// read, without truncation.
        /// </summary>
        public void Deserialize(JToken obj, bool convert4096 = true)
        {
            // A null token leaves every field unchanged.
            if (obj == null) return;
            // The null check on each key matters. Without it, a missing key would hand back the
            // current value, which is already converted, and that value would be rescaled a second
            // time.
            uint val = JUtils.GetUIntVal(obj["SpeedAil"], SpeedAil);
            // The ushort cast happens before rescaling, so a JSON speed of 70000 becomes 4464
            // (70000 - 65536).
            SpeedAil = convert4096 && obj["SpeedAil"] != null ? ServoRangeMap.SpeedTo4096((ushort)val) : val;
            val = JUtils.GetUIntVal(obj["SpeedEle"], SpeedEle);
            SpeedEle = convert4096 && obj["SpeedEle"] != null ? ServoRangeMap.SpeedTo4096((ushort)val) : val;
            val = JUtils.GetUIntVal(obj["SpeedRud"], SpeedRud);
            SpeedRud = convert4096 && obj["SpeedRud"] != null ? ServoRangeMap.SpeedTo4096((ushort)val) : val;
            // Percentages are cast to short before rescaling; for example, 40000 becomes -25536.
            int sNum = JUtils.GetIntVal(obj["PctAil"], PctAil);
            PctAil = convert4096 && obj["PctAil"] != null ? ServoRangeMap.To4096((short)sNum) : sNum;
            sNum = JUtils.GetIntVal(obj["PctEle"], PctEle);
            PctEle = convert4096 && obj["PctEle"] != null ? ServoRangeMap.To4096((short)sNum) : sNum;
            sNum = JUtils.GetIntVal(obj["PctRud"], PctRud);
            PctRud = convert4096 && obj["PctRud"] != null ? ServoRangeMap.To4096((short)sNum) : sNum;
            // Taken as given whatever convert4096 is, but the setter keeps only the low 16 bits.
            ActivePositions = JUtils.GetUIntVal(obj["ActivePositions"], ActivePositions);
            ConditionId = JUtils.GetDevId(obj["ConditionId"], ConditionId);
        }

        /// <summary>
        /// Because it goes through Copy, the clone is a separate object, and edits to it do not
        /// reach this one.
        /// </summary>
        public ICrackroll Clone()
        {
            return (ICrackroll)Copy();
        }
    }
}
